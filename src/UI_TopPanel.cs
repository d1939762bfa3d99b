/*
 * Keeps the top status bar in step with the player's stats, the clock, the day count and the
 * weather by reading the controllers each frame. It also switches the bar's colour between explore
 * and normal modes, and shows a stat's exact value for two seconds when it is tapped.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_TopPanel : MonoBehaviour {

    public Image HPImage;
    public Image satietyImage;
    public Image thirstyImage;
    public Image fatigueImage;
    public Image dogBowImage;

    [Space(10)]
    public Text HPText;
    public Text satietyText;
    public Text thirstyText;
    public Text fatigueText;
    public Text dogBowText;

    [Space(10)]
    public Text dayTxt;
    [Space(10)]
    public Text timeTxt;
    public Image timeImg;
    [Space(10)]
    public Text weatherTxt;
    [Space(10)]
    public Text additionalStatusTxt;

    [Space(10)]
    public Image topPanelImg;
    public Color initColor;
    public Color exploreColor;

    [Space(10)]
    public Color nightDayColor;
    public Color daytimeDayColor;

    /// <summary>
    /// Polls every frame instead of waiting for events; nothing is updated until CareerController
    /// and its person exist.
    /// </summary>
    void Update () {
        if (CareerController.Instance != null && CareerController.Instance.people != null)
        {
            // Each bar is current value divided by its maximum from peopleData; for example, HP 45
            // of 90 fills half.
            HPImage.fillAmount = CareerController.Instance.people.HP / CareerController.Instance.people.peopleData.HP;
            satietyImage.fillAmount = CareerController.Instance.people.satiety / CareerController.Instance.people.peopleData.Satiety;
            thirstyImage.fillAmount = CareerController.Instance.people.thirsty / CareerController.Instance.people.peopleData.Thirsty;
            fatigueImage.fillAmount = CareerController.Instance.people.fatigue / CareerController.Instance.people.peopleData.Fatigue;
            // dogBow has no stored maximum and is scaled against a fixed 100.
            dogBowImage.fillAmount = CareerController.Instance.people.dogBow / 100;
            additionalStatusTxt.text = CareerController.Instance.people.GetAdditionalStatus();

            timeImg.fillAmount = TimeController.Instance.GetTimeInTheDay();
            timeTxt.text = TimeController.Instance.GetTimePrint();
            dayTxt.text = "Day " + TimeController.Instance.survivalDayCount;

            weatherTxt.text = WeatherController.Instance.GetWeatherPrint();

            // The clock icon colour switches between the day and night colours from IsDaylight.
            if (TimeController.Instance.IsDaylight())
            {
                timeImg.color = daytimeDayColor;
            }
            else
            {
                timeImg.color = nightDayColor;
            }
        }
    }

    /// <summary>
    /// Explore and init colours are set from outside; nothing here switches between them.
    /// </summary>
    public void ResetTopColorExplore()
    {
        topPanelImg.color = exploreColor;
    }
    public void ResetTopColorInit()
    {
        topPanelImg.color = initColor;
    }

    /// <summary>
    /// Index 0 to 4 picks HP, satiety, thirst, fatigue or dogBow. The value is shown rounded down,
    /// and any other index does nothing.
    /// </summary>
    public void OnShowValueClick(int index)
    {
        switch (index)
        {
            case 0:
                // Empty text means the value is not currently shown. This keeps a second tap from
                // scheduling another hide before the first one runs.
                if (HPText.text == string.Empty)
                {
                    HPText.text = Mathf.FloorToInt(CareerController.Instance.people.HP).ToString();
                    // Invoke finds the hide method by its name as a string, so renaming hideHp and
                    // its siblings would leave the number on screen.
                    Invoke("hideHp", 2);
                }
                break;
            case 1:
                if (satietyText.text == string.Empty)
                {
                    satietyText.text = Mathf.FloorToInt(CareerController.Instance.people.satiety).ToString();
                    Invoke("hideSatiety", 2);
                }
                break;
            case 2:
                if (thirstyText.text == string.Empty)
                {
                    thirstyText.text = Mathf.FloorToInt(CareerController.Instance.people.thirsty).ToString();
                    Invoke("hideThirsty", 2);
                }
                break;
            case 3:
                if (fatigueText.text == string.Empty)
                {
                    fatigueText.text = Mathf.FloorToInt(CareerController.Instance.people.fatigue).ToString();
                    Invoke("hideFatigue", 2);
                }
                break;
            case 4:
                if (dogBowText.text == string.Empty)
                {
                    dogBowText.text = Mathf.FloorToInt(CareerController.Instance.people.dogBow).ToString();
                    Invoke("hideDogBow", 2);
                }
                break;
        }
    }

    /// <summary>
    /// Clearing the text also re-enables the tap for this stat in OnShowValueClick.
    /// </summary>
    private void hideHp()
    {
        HPText.text = string.Empty;
    }

    private void hideSatiety()
    {
        satietyText.text = string.Empty;
    }

    private void hideThirsty()
    {
        thirstyText.text = string.Empty;
    }

    private void hideFatigue()
    {
        fatigueText.text = string.Empty;
    }

    private void hideDogBow()
    {
        dogBowText.text = string.Empty;
    }
}
