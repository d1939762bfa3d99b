/*
 * Fills a scrollable grid with UI_TaskItem rows from a prefab, in one of two modes. One is a map's
 * task board, left with the level button. The other is the list of tasks held by TaskController,
 * shown with the close button. Both modes scroll to the top, switch the top bar to its explore
 * colors, stretch cells to the grid's width and size the content to fit the rows. OnLevelMapClick
 * clears the rows and resets the top bar, and ResetAllTaskState asks every row to refresh its
 * buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UI_TaskPanel : MonoBehaviour {
    public Text mapNameTxt;
    public RectTransform itemsGridTF;
    public GridLayoutGroup itemsGridLayout;
    public GameObject itemPrefab;
    public GameObject levelBtnObj;
    public GameObject closeBtnObj;
    public ScrollRect taskwScroll;

    private Map exploreMap;
    private bool isChinese;

    public void OnLevelMapClick() {
        exploreMap = null;
        for (int i = 0; i < itemsGridTF.childCount; i++) {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // this loop and every child is reached.
            Destroy(itemsGridTF.GetChild(i).gameObject);
        }
        gameObject.SetActive(false);
        UI_GameCanvas.controller.TopPanel.ResetTopColorInit();
    }

    public void OnTaskOpenClick() {
        OpenTaskPanel(TaskController.Instance.tasksDictionary);
    }

    public void OpenTaskPanel(Map map) {
        gameObject.SetActive(true);
        // A normalized position of (1,1) puts the scroll view at its top-left.
        taskwScroll.normalizedPosition = Vector2.one;
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();
        levelBtnObj.SetActive(true);
        closeBtnObj.SetActive(false);
        exploreMap = map;

        isChinese = DRADELIX.LocalizationManager.instance.IsChinese();
       
        itemsGridLayout.cellSize = new Vector2(itemsGridTF.rect.width, itemsGridLayout.cellSize.y);
        // Height is the row count times the cell height, plus the gaps between rows. Example: 3
        // tasks with cell height 200 and spacing 10 give 620.
        itemsGridTF.sizeDelta = new Vector2(itemsGridTF.sizeDelta.x, itemsGridLayout.cellSize.y * map.mapData.Tasks.Length + itemsGridLayout.spacing.y * (map.mapData.Tasks.Length - 1));

        if (isChinese) {
            mapNameTxt.text =map.mapData.NameCN ;
        } else {
            mapNameTxt.text = map.mapData.Name;
        }

        Task[] tasks = map.mapData.Tasks;
        for (int i = 0; i < tasks.Length; i++) {
            GameObject itemObj = Instantiate(itemPrefab);
            itemObj.transform.SetParent(itemsGridTF);
            itemObj.transform.localScale = Vector3.one;
            UI_TaskItem ui_taskitem = itemObj.GetComponent<UI_TaskItem>();
            ui_taskitem.SetTaskItem(map, tasks[i]);
        }

    }

    public void ResetAllTaskState() {
        for (int i = 0; i <itemsGridTF.childCount; i++) {
            // Every child must carry a UI_TaskItem component.
            itemsGridTF.GetChild(i).GetComponent<UI_TaskItem>().RestTaskBtn();
        }
    }

    /// <summary>
    /// This overload leaves exploreMap unchanged, and its rows are built without a map, so they
    /// show only the give-up button.
    /// </summary>
    public void OpenTaskPanel(Dictionary<string, Task>  showTasks)
    {
        gameObject.SetActive(true);
        taskwScroll.normalizedPosition = Vector2.one;
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();
        levelBtnObj.SetActive(false);
        closeBtnObj.SetActive(true);

        isChinese = DRADELIX.LocalizationManager.instance.IsChinese();

        itemsGridLayout.cellSize = new Vector2(itemsGridTF.rect.width, itemsGridLayout.cellSize.y);
        // Uses the same sizing as the map overload, counted from the dictionary instead.
        itemsGridTF.sizeDelta = new Vector2(itemsGridTF.sizeDelta.x, itemsGridLayout.cellSize.y * showTasks.Count + itemsGridLayout.spacing.y * (showTasks.Count - 1));

        if (isChinese)
        {
            mapNameTxt.text = "任务列表";
        }
        else
        {
            mapNameTxt.text = "Task List";
        }

        foreach (string  key in showTasks.Keys)
        {
            GameObject itemObj = Instantiate(itemPrefab);
            itemObj.transform.SetParent(itemsGridTF);
            itemObj.transform.localScale = Vector3.one;
            UI_TaskItem ui_taskitem = itemObj.GetComponent<UI_TaskItem>();
            // Passes the dictionary key so the row can name itself with it and later give the task
            // up by key.
            ui_taskitem.SetTaskItem4ReceiveTaskList(key, showTasks[key]);
        }
    }
}
