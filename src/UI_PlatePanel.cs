/*
 * Opens the planting screen for a Plant map. It scrolls the list to the (1,1) normalized corner,
 * titles the screen with the map's localized name, and binds every slot to its farmland data.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_PlatePanel : MonoBehaviour
{
    public Text mapNameTxt;
    public UI_PlateItem[] plateItems;
    public ScrollRect plateScroll;

    private Map exploreMap;
    public void OnOpenPlatePlane(Map map) 
    {
        exploreMap = map;
        this.gameObject.SetActive(true);
        plateScroll.normalizedPosition = Vector2.one;
        UI_GameCanvas.controller.TopPanel.ResetTopColorExplore();

        if (DRADELIX.LocalizationManager.instance.IsChinese())
        {
            mapNameTxt.text = map.mapData.NameCN;
        }
        else 
        {
            mapNameTxt.text = map.mapData.Name;
        }

        // Slot i receives farmlandDatas[i], so farmlandDatas needs at least as many entries as
        // plateItems.
        for (int i = 0; i < plateItems.Length; i++)
        {
            plateItems[i].SetPlateItem(map, PlateController.Instance.farmlandDatas[i]);
        }
    }

    public void OnClosePlatePlaneClick() 
    {
        this.gameObject.SetActive(false);
        UI_GameCanvas.controller.TopPanel.ResetTopColorInit();
    }
}
