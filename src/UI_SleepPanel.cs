/*
 * Lets the player pick a whole number of hours to sleep. A coroutine then speeds game time to 20x,
 * drains a countdown image and lowers fatigue in steps until the hours are used up. Sleeping is
 * refused while the character is moving. An optional stop button ends sleep early at the cost of
 * ten of a backpack item.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_SleepPanel : MonoBehaviour
{
    public Text sleepTimeTxt;
    public Slider sleepTimeSlider;
    private float sleepHours = 1;
    public Image sleepDownTimeImg;

    public GameObject sleepStateObj;
    private Coroutine sleepCoroutine;

    public Button stopSleepBtn;
    public GameObject stopSleepObj;

    public void OnOpenSleepPanel()
    {
        gameObject.SetActive(true);
    }

    public void OnCloseSleepPanel()
    {
        gameObject.SetActive(false);
    }

    public void OnTimeChangeSlider()
    {
        // Rounded so that both the label and the sleep length use whole hours.
        sleepHours = Mathf.Round(sleepTimeSlider.value);

        sleepTimeTxt.text = sleepHours + "h";
    }

    public void OnSleepClick()
    {
       
        if (!CareerController.Instance.people.isMoveProgress)
        {
            sleepCoroutine =  StartCoroutine(IE_sleepDownTime());
        }
        else
        {

            Debug.Log("Don't Sleep!");
            UI_GameCanvas.controller.OnOpenNoCtrlPrompt();
        }
    }

    private System.Collections.IEnumerator IE_sleepDownTime() {

        Time.timeScale =20;//加速时间
        sleepStateObj.SetActive(true);
        // The stop button works only if the backpack holds the ten of the stop item that stopping
        // takes.
        stopSleepBtn.interactable = UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(stopSleepObj.GetComponent<BaseObject>().ID, 10,false);
        // Each tick removes 0.5 from the remaining time and waits 0.5 scaled seconds, giving
        // allTime/0.5 ticks. The per-tick fatigue changes therefore add up to -sleepHours*16.7
        // whatever the hour length. Example: 3 hours lowers fatigue by about 50.1.
        float allTime = sleepHours * TimeController.Instance.H1InGameToRealWorldInt;

        float time = allTime;
        while (time > 0) {
            time -= 0.5f;
            sleepDownTimeImg.fillAmount = time/ allTime;
            CareerController.Instance.people.ResetFatigue(-sleepHours * 16.7f*0.5f / allTime);
            yield return new WaitForSeconds(0.5f);
        }

        // Speed goes back to exactly 1 here, not to an earlier stored scale.
        Time.timeScale = 1;//恢复
        sleepStateObj.SetActive(false);

    }

    public void OnStopSleepClick()
    {
        // Pays the ten items that the button's interactable check required, then stops the
        // coroutine. A stopped coroutine never reaches its own reset lines, so the speed and the
        // sleep overlay are reset here instead.
        UI_GameCanvas.controller.BackpackPanel.ConsumeResourceByName(stopSleepObj.GetComponent<BaseObject>().ID, 10);
        UI_GameCanvas.controller.HideBrokenPrompt();
        StopCoroutine(sleepCoroutine);
        Time.timeScale = 1;//恢复
        sleepStateObj.SetActive(false);
    }
}
