/*
 * Keeps the game clock as the seconds elapsed in the current day plus a day counter. Both values
 * are loaded from DataManager in Awake, so other code can read them before the clock runs, but
 * they only advance after StartTheDay. Update adds frame time and wraps at the day length (24 ×
 * H1InGameToRealWorldInt), counting each wrap as a new day. The hour, daylight, progress,
 * total-time and HH:MM queries are all derived from timeInDay.
 */
using UnityEngine;
using DRADELIX;

/// <summary>
/// 游戏时间：一天24个游戏小时，每小时 H1InGameToRealWorldInt 秒（受 timeScale 影响）。
/// </summary>
public class TimeController : SingletonMonoBehaviour<TimeController>
{
    [Header("Time")]
    [Tooltip("一个游戏小时对应的秒数")]
    public float H1InGameToRealWorldInt = 30f;
    [Tooltip("白天开始和结束的小时")]
    public int daylightStartHour = 6;
    public int daylightEndHour = 18;

    [Space(10)]
    public int survivalDayCount = 1;
    public float timeInDay;

    private bool isTimeRun = false;

    protected override void Awake()
    {
        base.Awake();
        //存档的时间在开始计时前就能读到（天气按它算温度）
        loadTheDay();
    }

    void Update()
    {
        if (!isTimeRun)
        {
            return;
        }
        // Time.deltaTime follows Time.timeScale, so a timeScale of 0 freezes the clock.
        timeInDay += Time.deltaTime;
        // 到午夜时天数加一
        while (timeInDay >= GetDayLength())
        {
            timeInDay -= GetDayLength();
            survivalDayCount++;
        }
    }

    //开始计时
    public void StartTheDay()
    {
        // Reloads the saved values so the clock resumes from the save rather than from whatever
        // the fields hold now.
        loadTheDay();
        isTimeRun = true;
    }

    private void loadTheDay()
    {
        survivalDayCount = DataManager.Instance.GetSurvivalDayCount();
        timeInDay = DataManager.Instance.GetTimeInDay();
    }

    public float GetDayLength()
    {
        return H1InGameToRealWorldInt * 24;
    }

    public int GetHour()
    {
        // With 30 seconds per hour, a timeInDay of 195 gives 6.5, which floors to hour 6. The
        // result stays in 0..23 while timeInDay is below the day length.
        return Mathf.FloorToInt(timeInDay / H1InGameToRealWorldInt);
    }

    public bool IsDaylight()
    {
        int hour = GetHour();
        // The end hour is exclusive, so with 6 and 18 the daylight hours are 6 through 17.
        return hour >= daylightStartHour && hour < daylightEndHour;
    }

    //从第一天开始的总时间
    public float GetCurrentTime()
    {
        // Day 1 starts at 0. For example, day 3 with 720-second days and timeInDay 60 gives 2 ×
        // 720 + 60 = 1500.
        return (survivalDayCount - 1) * GetDayLength() + timeInDay;
    }

    //一天中的进度 0..1
    public float GetTimeInTheDay()
    {
        return timeInDay / GetDayLength();
    }

    //当前时间 HH:MM
    public string GetTimePrint()
    {
        return ToFormatTime(timeInDay);
    }

    //将秒数转换为游戏时长 HH:MM
    public string ToFormatTime(float seconds)
    {
        // Negative input is clamped to 0. With 30 seconds per hour, 45 seconds is 1.5 hours, which
        // is 90 minutes and prints as "01:30". Hours are not wrapped, so inputs longer than a day
        // print 24 or more.
        int minutes = Mathf.FloorToInt(Mathf.Max(0, seconds) / H1InGameToRealWorldInt * 60);
        return string.Format("{0:D2}:{1:D2}", minutes / 60, minutes % 60);
    }

    //是否在地图的开放时间内
    public bool IsRightTime(Map map)
    {
        int hour = GetHour();
        // The map's end hour is exclusive, the same as in IsDaylight.
        return hour >= map.mapData.LimitStart && hour < map.mapData.LimitEnd;
    }
}
