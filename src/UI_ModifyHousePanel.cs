/*
 * A small dialog for renaming the house at the map currently shown in the explain panel. Opening
 * it clears the input and raises the control blocker. Confirming trims the text, accepts 1 to 6
 * characters, passes the name to the map explain panel and closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ModifyHousePanel : MonoBehaviour
{
    public GameObject modifyHouseNamePanel;
    public InputField houseNameIF;

    public void OnShowHouseNameClick() 
    {
        houseNameIF.text = string.Empty;
        UI_GameCanvas.controller.OnOpenBlackCtrlPanel();
        modifyHouseNamePanel.SetActive(true);
    }

    public void OnCloseHouseNameClick() 
    {
        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
        modifyHouseNamePanel.SetActive(false);
    }

    public void OnModifyHouseNameClick() 
    {
        string name = formatName();
        if (isNameMeetRequirements(name))
        {
            UI_GameCanvas.controller.MapExplainPanel.ModifyHouseName(name);
            OnCloseHouseNameClick();
        }
        else 
        {
            // A rejected name leaves both the dialog and the blocker open so the player can edit
            // it.
            Debug.Log("不符合命名规则");
        }
    }

    string formatName() 
    {
        string nameStr = houseNameIF.text;
        nameStr = nameStr.Trim();
        return nameStr;
    }

    private bool isNameMeetRequirements(string name)
    {
        // Length is measured after trimming, so "  home " becomes "home" (4 characters) and
        // passes, while an entry of only spaces trims to empty and fails.
        if (name.Length < 1 || name.Length > 6)
        {
            return false;
        }
        return true;
    }

}
