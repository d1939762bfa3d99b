/*
 * Shows the tutorial panel in one of two ways. As a pausing start screen, only the start button is
 * offered, and it resumes time at 1. As a plain overlay, a close button is offered and the time
 * scale is left alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_TeachingPanel : MonoBehaviour {
    public GameObject closeBtnObj;
    public GameObject startBtnObj;
    public Scrollbar panelScrollbar;
    public void OnShowTeachingPanel(bool isPauseGame)
    {
        gameObject.SetActive(true);
        // Resets the scrollbar to 1 each time the panel opens.
        panelScrollbar.value = 1;

        if (isPauseGame)
        {
            Time.timeScale = 0;
            closeBtnObj.SetActive(false);
            startBtnObj.SetActive(true);
        }
        else
        {
            closeBtnObj.SetActive(true);
            startBtnObj.SetActive(false);
        }
    }

    public void OnHideTeachingPanel() {
        gameObject.SetActive(false);
    }

    public void OnCloseClick() {
        OnHideTeachingPanel();
    }

    public void OnStartGameClick() {
        Time.timeScale = 1;
        OnHideTeachingPanel();
    }
}
