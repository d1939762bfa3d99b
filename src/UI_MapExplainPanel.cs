/*
 * Shows the info bubble above a tapped map tile and turns the player's choices into actions.
 * OnOpenMapExplainPanel stores the map and hides every button. If the player stands within one
 * unit of the map, it shows buttons by map type; otherwise it shows a go-to button with a travel
 * time estimate. The click handlers share exploreMap, check that the player can act, gate entry
 * with InCanEnterMap, consume the special item through enterMapReduceEspecialObj, and then hand
 * off to the panel for that kind of map. A failed gate shows a refusal marker that hideNoEnter
 * clears two seconds later.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_MapExplainPanel : MonoBehaviour
{
    [Space(10)]
    public Text mapExplainTxt;
    public Text mapExplainCNTxt;

    [Space(10)]
    public GameObject targetFlagObj;

    [Space(10)]
    public GameObject exploreTimeObj;
    public Text exploreTimeTxt;

    [Space(10)]
    public Image[] dangerousFlags;

    [Space(10)]
    [Header("Button")]
    public GameObject exploreBtnObj;
    public GameObject gotoBtnObj;
    public GameObject openBtnObj;
    public GameObject enterBtnObj;
    public GameObject driveBtnObj;
    public GameObject modifyBtnObj;

    [Space(10)]
    public GameObject noEnterMapObj;

    [Space(10)]
    public Text limitTimeTxt;

    [Space(10)]
    public Text arrivalTimeTxt;

    /// <summary>
    /// Set by OnOpenMapExplainPanel and read by every click handler and by ModifyHouseName, so the
    /// panel must be opened before any of them runs.
    /// </summary>
    private Map exploreMap;

    public void OnOpenMapExplainPanel(Map map)
    {
        exploreMap = map;
        this.gameObject.SetActive(true);

        // 设置位置
        this.transform.position = exploreMap.transform.position+new Vector3(0, 1.5f, 0);

        // Clears every button and text first, because the panel is reused and an earlier open may
        // have left other buttons showing.
        limitTimeTxt.text = string.Empty;
        arrivalTimeTxt.text = string.Empty;
        gotoBtnObj.SetActive(false);
        exploreBtnObj.SetActive(false);
        openBtnObj.SetActive(false);
        enterBtnObj.SetActive(false);
        driveBtnObj.SetActive(false);
        modifyBtnObj.SetActive(false);

        // A distance of one world unit or less counts as being at the map, and the map type then
        // picks the actions. A type not listed in the switch gets no action button.
        if (Vector3.Distance(CareerController.Instance.people.transform.position, exploreMap.transform.position) <= 1)
        {
            switch (exploreMap.mapData.type)
            {
                case Map.Type.CanUse:
                    openBtnObj.SetActive(true);
                    modifyBtnObj.SetActive(true);
                    break;
                case Map.Type.CanUseMove:
                    openBtnObj.SetActive(true);
                    driveBtnObj.SetActive(true);
                    break;
                case Map.Type.Market:
                case Map.Type.Task:
                    enterBtnObj.SetActive(true);
                    // Only Market and Task maps show a limit time; all other types keep the empty
                    // text set above.
                    limitTimeTxt.text = map.GetLimitTimeFormat();
                    break;
                case Map.Type.Hide:
                case Map.Type.Normal:
                    exploreBtnObj.SetActive(true);
                    break;
                case Map.Type.Plant:
                case Map.Type.Supply:
                case Map.Type.IAP:
                    enterBtnObj.SetActive(true);
                    break;
            }
        }
        else 
        {
            // When the player is away from the map, only travel is offered, along with the
            // formatted time that MoveArrivalUseTime reports for the move.
            gotoBtnObj.SetActive(true);
            if (LocalizationManager.instance.IsChinese())
            {
                arrivalTimeTxt.text = "预计到达耗时：" + TimeController.Instance.ToFormatTime(CareerController.Instance.people.MoveArrivalUseTime(exploreMap.transform.position));
            }
            else
            {
                arrivalTimeTxt.text = "Estimated time of arrival:" + TimeController.Instance.ToFormatTime(CareerController.Instance.people.MoveArrivalUseTime(exploreMap.transform.position));
            }
        }

        // Only the text element for the current language is written; the other one keeps whatever
        // it held before.
        if (LocalizationManager.instance.IsChinese())
        {
            mapExplainCNTxt.text = exploreMap.mapData.MapExplainCN;
        }
        else
        {
            mapExplainTxt.text = exploreMap.mapData.MapExplain;
        }

       


        // A zero or negative explore time hides the time row.
        if (exploreMap.mapData.ExploreSpentTime > 0)
        {
            exploreTimeObj.SetActive(true);
            exploreTimeTxt.text = TimeController.Instance.ToFormatTime(exploreMap.mapData.ExploreSpentTime);
        }
        else
        {
            exploreTimeObj.SetActive(false);
        }

        // Fully lights the first DangerousLevel flags and dims the rest to 30% alpha. For example,
        // level 2 with five flags gives two white flags and three faint ones; a level above the
        // flag count lights them all.
        for (int i = 0; i < dangerousFlags.Length; i++)
        {
            if (i < exploreMap.mapData.DangerousLevel)
            {
                dangerousFlags[i].color = Color.white;
            }
            else
            {
                dangerousFlags[i].color = new Color(1f, 1f, 1f, 0.3f);
            }
        }
    }

    public void OnCloseMapExplainPanel()
    {
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Marks the travel destination in world space until HideTargetFlag is called.
    /// </summary>
    public void ResetTargetFlagPosition(Vector3 point)
    {
        targetFlagObj.SetActive(true);
        targetFlagObj.transform.position = point;
    }

    public void HideTargetFlag()
    {
        targetFlagObj.SetActive(false);
    }

    public void OnGotoMapClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        CareerController.Instance.people.MoveToMap(exploreMap.transform.position);
        UI_GameCanvas.controller.MapExplainPanel.OnCloseMapExplainPanel();
        UI_GameCanvas.controller.MapExplainPanel.ResetTargetFlagPosition(exploreMap.transform.position);
    }

    /// <summary>
    /// Explore path used by Hide and Normal maps: it charges the entry item and opens the explore
    /// panel with its countdown before the map itself starts exploring.
    /// </summary>
    public void OnExploreMapClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        if (InCanEnterMap())
        {
            enterMapReduceEspecialObj();
            UI_GameCanvas.controller.ExporePanel.OnOpenExplorePanel(exploreMap);
            UI_GameCanvas.controller.ExporePanel.StartExploreDownTime();
            exploreMap.StartExploreMap();
            this.gameObject.SetActive(false);
        }
        else
        {
            Debug.Log("No Enter Map");
            noEnterMapObj.SetActive(true);
            // Invoke finds hideNoEnter by its string name, so renaming that method stops the
            // refusal marker from hiding.
            Invoke("hideNoEnter", 2f);
        }
    }

    /// <summary>
    /// Entry needs both the special item and IsRightTimeEnter. On success, the map's deposited
    /// resources are shown next to the backpack.
    /// </summary>
    public void OnOpenMapClick()
    {
        if (InCanEnterMap() && exploreMap.IsRightTimeEnter())
        {
            enterMapReduceEspecialObj();
            this.gameObject.SetActive(false);
            UI_GameCanvas.controller.ToBeFoundPanel.ShowDepositResources(exploreMap);
            UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
        }
        else
        {
            Debug.Log("No Enter Map");
            noEnterMapObj.SetActive(true);
            Invoke("hideNoEnter", 2f);
        }
    }

    public void OnEnterMapClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        // Routes to the panel that matches the map type. For a Market map, the game data is also
        // saved right after its goods are shown.
        if (InCanEnterMap() && exploreMap.IsRightTimeEnter())
        {
            enterMapReduceEspecialObj();
            this.gameObject.SetActive(false);
            if (exploreMap.mapData.type == Map.Type.Task)
            {
                UI_GameCanvas.controller.TaskPanel.OpenTaskPanel(exploreMap);
            }
            else if (exploreMap.mapData.type == Map.Type.Market)
            {
                UI_GameCanvas.controller.OnOpenBlackPanel();
                UI_GameCanvas.controller.ToBeFoundPanel.ShowMarketResources(exploreMap);
                UI_GameCanvas.controller.BackpackPanel.OnOpenBackpackPanel(false);
                DataManager.Instance.SaveGameData();
            }
            else if (exploreMap.mapData.type == Map.Type.Plant)
            {
                UI_GameCanvas.controller.PlatePanel.OnOpenPlatePlane(exploreMap);
            }
            else if (exploreMap.mapData.type == Map.Type.Supply) 
            {
                UI_GameCanvas.controller.SupplyPanel.OnShowSupplyPanel(exploreMap);
            }
            else if (exploreMap.mapData.type == Map.Type.IAP)
            {
                UI_GameCanvas.controller.IAPPanel.OnShowIAPPanel(exploreMap);
            }
        }
        else
        {
            Debug.Log("No Enter Map");
            noEnterMapObj.SetActive(true);
            Invoke("hideNoEnter", 2f);
        }
    }

    /// <summary>
    /// Returns early if GetPeopleVehicleMap reports that the player is already in a vehicle.
    /// Otherwise it boards the map's Vehicle component and switches the canvas into vehicle state.
    /// </summary>
    public void OnDrickClick()
    {
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        if (CareerController.Instance.people.GetPeopleVehicleMap() != null) 
        {
            return;
        }
        if (InCanEnterMap())
        {
            enterMapReduceEspecialObj();
            this.gameObject.SetActive(false);
            exploreMap.GetComponent<Vehicle>().InToVehicle();
            UI_GameCanvas.controller.ResetVehicleState(true);
        }
        else
        {
            Debug.Log("No Enter Map");
            noEnterMapObj.SetActive(true);
            Invoke("hideNoEnter", 2f);
        }
    }

    /// <summary>
    /// Returns true when the map needs no special object. Otherwise it asks the backpack about
    /// needCount of that item's ID, passing false as the third argument, the slot where
    /// enterMapReduceEspecialObj passes isSpecialObjReduce.
    /// </summary>
    private bool InCanEnterMap()
    {
        if (exploreMap.mapData.EspecialObject.specialObj != null)
        {
            if (!UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(exploreMap.mapData.EspecialObject.specialObj.GetComponent<BaseObject>().ID, exploreMap.mapData.EspecialObject.needCount, false)) 
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Runs only after InCanEnterMap has passed. It makes the same backpack call with the map's
    /// isSpecialObjReduce flag and ignores the result.
    /// </summary>
    private void enterMapReduceEspecialObj() 
    {
        if (exploreMap.mapData.EspecialObject.specialObj != null)
        {
            UI_GameCanvas.controller.BackpackPanel.IsHaveTheResource(exploreMap.mapData.EspecialObject.specialObj.GetComponent<BaseObject>().ID, exploreMap.mapData.EspecialObject.needCount, exploreMap.mapData.EspecialObject.isSpecialObjReduce);
        }
    }

    private void hideNoEnter() 
    {
        noEnterMapObj.SetActive(false);
    }

    /// <summary>
    /// Renames the stored map; UI_ModifyHousePanel calls this after its length check.
    /// </summary>
    public void ModifyHouseName(string name) 
    {
        exploreMap.ModifyHouseName(name);
    }
}
