/*
 * One farmland slot in the planting panel, cycling through plant, grow and harvest. Progress is
 * kept in DataManager as a start time per plate ID: a start time below the current game time means
 * a crop is growing, and the PositiveInfinity written after a harvest means the slot is empty.
 * Planting and harvesting each play a short progress bar with Time.timeScale raised to 8, then
 * change resources and saved state. A grow countdown then fills downTimeImg until UseTime has
 * passed, at which point the harvest button appears.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_PlateItem : MonoBehaviour
{
    public Text plateNameTxt;
    public Text useTimeTxt;
    public Text needTxt;
    public Text harvestTxt;

    public GameObject plateBtnObj;
    public GameObject harvestBtnObj;
    public GameObject downTimeObj;
    public Image downTimeImg;

    public GameObject plateObjEN;
    public GameObject plateObjCN;

    [Space(10)]
    [Header("过程状态")]
    public GameObject plateState;
    public Image plateDownTimeImg;
    public GameObject harvestState;
    public Image harvestDownTimeImg;

    /// <summary>
    /// The map that is passed on to the award display at harvest time.
    /// </summary>
    private Map exploreMap;

    [HideInInspector]
    public PlateController.Plate makePlate;

    public void SetPlateItem(Map map, PlateController.Plate plate)
    {
        exploreMap = map;
        makePlate = plate;
        needTxt.text = PlateController.Instance.GetPlateNeedsFormat(plate);

        if (LocalizationManager.instance.IsChinese())
        {
            plateObjEN.SetActive(false);
            plateObjCN.SetActive(true);

            plateNameTxt.text = plate.NameCN;
            useTimeTxt.text = "成熟时间：" + TimeController.Instance.ToFormatTime(plate.UseTime);
            harvestTxt.text = plate.Harvest.HarvestObj.GetComponent<BaseObject>().NameCN + "x" + plate.Harvest.HarvestCount;
        }
        else 
        {

            plateObjEN.SetActive(true);
            plateObjCN.SetActive(false);

            plateNameTxt.text = plate.Name;
            useTimeTxt.text = "Mature Time:" + TimeController.Instance.ToFormatTime(plate.UseTime);
            harvestTxt.text = plate.Harvest.HarvestObj.GetComponent<BaseObject>().NameEN + "x" + plate.Harvest.HarvestCount;
        }
       
        
        resetBtnShow();
    }

    /// <summary>
    /// Chooses between the growing and idle states. Growing hides both buttons and restarts the
    /// countdown from the time already elapsed. Idle hides the harvest button and enables the plant
    /// button only if IsCanPlate allows it.
    /// </summary>
    private void resetBtnShow()
    {
        plateState.SetActive(false);
        harvestState.SetActive(false);
        float startTime = DataManager.Instance.GetPlateStartTime(makePlate.ID);
        Debug.Log("Plate:" + makePlate.NameCN+" "+ startTime);
        // The comparison is strict, so a start time equal to the current time counts as idle.
        // Infinity never compares below the current time, so a harvested slot always reads as
        // idle.
        if (startTime < TimeController.Instance.GetCurrentTime())
        {
            downTimeObj.SetActive(true);
            plateBtnObj.SetActive(false);
            harvestBtnObj.SetActive(false);

            // For example, planted at 100 and now 160, the countdown receives 60 as elapsed time;
            // with a UseTime of 50 it finishes at once and shows harvest.
            StartCoroutine(IE_downTimePlate(TimeController.Instance.GetCurrentTime() - startTime));
        }
        else 
        {
            harvestBtnObj.SetActive(false);
            downTimeImg.fillAmount = 0;
            downTimeObj.SetActive(false);
            if (PlateController.Instance.IsCanPlate(makePlate))
            {
                plateBtnObj.GetComponent<Button>().interactable = true;
            }
            else 
            {
                plateBtnObj.GetComponent<Button>().interactable = false;
            }
        }
    }

    // Closing the panel stops a running plant or harvest countdown with it: the time scale it
    // raised is put back, and the next open shows the plant or harvest button again.
    private void OnDisable()
    {
        if (plateState.activeSelf || harvestState.activeSelf)
        {
            Time.timeScale = 1f;
        }
    }

    public void OnPlateClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        StartCoroutine(IE_startPlate());
    }

    /// <summary>
    /// 20 s of scaled time at timeScale 8 takes about 2.5 real seconds, with the bar dropping in
    /// forty 0.5 s steps.
    /// </summary>
    IEnumerator IE_startPlate()
    {
        plateState.SetActive(true);
        float time = 20f;
        Time.timeScale = 8f;
        while (time>0) 
        {
            time -= 0.5f;
            plateDownTimeImg.fillAmount = time / 20;
            yield return new WaitForSeconds(0.5f);
        }
        Time.timeScale = 1f;
        plateState.SetActive(false);
        // Resources are taken only once the animation finishes; if ReduceResource fails, the slot
        // falls back to resetBtnShow.
        if (PlateController.Instance.ReduceResource(makePlate))
        {
            // Records the planting at the current game time so a later open can compute the growth
            // elapsed since, and the save makes that record persist.
            DataManager.Instance.SavePlateStartTime(makePlate.ID, TimeController.Instance.GetCurrentTime());
            DataManager.Instance.SaveGameData();
            plateBtnObj.SetActive(false);
            harvestBtnObj.SetActive(false);
            downTimeObj.SetActive(true);
            downTimeImg.fillAmount = 0;
            StartCoroutine(IE_downTimePlate(0));
            CareerController.Instance.people.ResetFatigue(5);
        }
        else 
        {
            resetBtnShow();
        }
    }

    public void OnHarvestClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        StartCoroutine(IE_startHarvest());
    }

    /// <summary>
    /// Follows the same pattern as planting but with a 15 s bar, which takes about 1.9 real seconds
    /// at timeScale 8.
    /// </summary>
    IEnumerator IE_startHarvest()
    {
        harvestState.SetActive(true);
        float time = 15f;
        Time.timeScale = 8f;
        while (time > 0)
        {
            time -= 0.5f;
            harvestDownTimeImg.fillAmount = time / 15;
            yield return new WaitForSeconds(0.5f);
        }
        Time.timeScale = 1f;
        harvestState.SetActive(false);
        harvestBtnObj.SetActive(false);
        plateBtnObj.SetActive(true);
        UI_GameCanvas.controller.ToBeFoundPanel.ShowPlateAwardResources(exploreMap, makePlate);
        UI_GameCanvas.controller.OnOpenBlackPanel();
        UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
        // The infinite start time marks the slot as empty again, so the resetBtnShow call below
        // takes the idle branch.
        DataManager.Instance.SavePlateStartTime(makePlate.ID, float.PositiveInfinity);
        CareerController.Instance.people.ResetFatigue(3f);
        resetBtnShow();
    }

    /// <summary>
    /// Adds 0.5 to time after each 0.5 s scaled wait and sets the fill to time/UseTime; for
    /// example, UseTime 10 starting from 0 takes 20 steps. If downTime already reaches UseTime, it
    /// skips straight to showing the harvest button.
    /// </summary>
    IEnumerator IE_downTimePlate(float downTime) 
    {
        float time = downTime;
        if (time < makePlate.UseTime)
        {
            while (time < makePlate.UseTime)
            {
                time += 0.5f;
                yield return new WaitForSeconds(0.5f);
                downTimeImg.fillAmount = time / makePlate.UseTime;

            }
        }
        downTimeObj.SetActive(false);
        harvestBtnObj.SetActive(true);
        yield return null;
    }
}
