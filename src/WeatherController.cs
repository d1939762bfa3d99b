/*
 * Reports today's weather and temperature. The first read of timeTemperature on a new survival day
 * (TimeController's count differs from weatherDay) draws a random weather. The temperature is that
 * weather's mean plus a daily cosine swing. GetWeatherPrint reads timeTemperature before it
 * indexes the name arrays, so the name it prints is the weather that read may have just drawn.
 */
using UnityEngine;
using DRADELIX;

/// <summary>
/// 天气：每天随机一种天气，温度由天气和时间决定（下午两点最高）。
/// </summary>
public class WeatherController : MonoBehaviour
{
    public static WeatherController Instance;

    public enum Weather
    {
        Sunny,
        Cloudy,
        Rain,
        Snow
    }

    [Header("Weather")]
    public Weather todayWeather = Weather.Sunny;
    [Tooltip("每种天气的平均温度")]
    public float[] weatherTemperatures = { 26f, 20f, 14f, -2f };
    [Tooltip("一天中的温差的一半")]
    public float temperatureSwing = 6f;

    private int weatherDay = -1;

    void Awake()
    {
        Instance = this;
    }

    //当前的温度，谁先读都按当前的天和小时算
    public float timeTemperature
    {
        get
        {
            var time = TimeController.Instance;
            if (time.survivalDayCount != weatherDay)
            {
                weatherDay = time.survivalDayCount;
                todayWeather = (Weather)Random.Range(0, weatherTemperatures.Length);
            }
            float hour = time.timeInDay / time.H1InGameToRealWorldInt;
            // The cosine peaks at hour 14. For Sunny at hour 14 it gives 26 + 6 = 32. At hour 2
            // the angle is -π, giving 26 - 6 = 20.
            return weatherTemperatures[(int)todayWeather] + temperatureSwing * Mathf.Cos((hour - 14f) / 24f * 2f * Mathf.PI);
        }
    }

    public string GetWeatherPrint()
    {
        string temperature = Mathf.RoundToInt(timeTemperature) + "°C";
        if (LocalizationManager.instance.IsChinese())
        {
            string[] names = { "晴", "多云", "雨", "雪" };
            return names[(int)todayWeather] + " " + temperature;
        }
        string[] namesEN = { "Sunny", "Cloudy", "Rain", "Snow" };
        return namesEN[(int)todayWeather] + " " + temperature;
    }
}
