/*
 * Shows a pause overlay with a localized message and freezes the game by setting Time.timeScale to
 * 0. It remembers the previous scale so that closing the overlay restores it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ClickContinue : MonoBehaviour
{
    public Text showTxt;
    private float lastTimeScale;

    //ui event
    public void OnOpenPausePanel(string showEn = null, string showCn = null)
    {
        gameObject.SetActive(true);
        // Only showEn decides whether custom text is used; without it a default prompt is shown.
        if(showEn!=null)
        {
            if (DRADELIX.LocalizationManager.instance.IsChinese())
            {
                showTxt.text = showCn;
            }
            else
            {
                showTxt.text = showEn;
            }
        }
        else
        {
            if (DRADELIX.LocalizationManager.instance.IsChinese())
            {
                showTxt.text = "点击继续";
            }
            else
            {
                showTxt.text = "Click Continue";
            }
        }
        lastTimeScale = Time.timeScale;
        Time.timeScale = 0;
    }

    public void OnClosePausePanel()
    {
        Time.timeScale = lastTimeScale;
        gameObject.SetActive(false);
    }
}
