/*
 * Game-over screen: it shows the survival day count in the current language, then requests an
 * interstitial ad a tenth of a second later. The retry button reloads the active scene by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DRADELIX;

public class UI_OverPanel : MonoBehaviour
{
    public Text survivalDayTxt;

    public void OnOpenOverPanel()
    {
        this.gameObject.SetActive(true);
        if (LocalizationManager.instance.IsChinese())
        {
            survivalDayTxt.text = "你存活了 " + TimeController.Instance.survivalDayCount + " 天";
        }
        else 
        {
            survivalDayTxt.text = "You survived for " + TimeController.Instance.survivalDayCount + " days";
        }
        StartCoroutine(show());
    }

    IEnumerator show() 
    {
        // The wait uses scaled time, so the ad request comes after 0.1 s at the current
        // Time.timeScale.
        yield return new WaitForSeconds(0.1f);
        NativePlugin.ShowInsertAd();
    }

    public void OnTryAgain()
    {
        Debug.Log("Try again");
        // Reloading the scene discards all in-scene state, so anything meant to persist must
        // already be saved.
        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }

}
