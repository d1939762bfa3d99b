/*
 * Sets up per-store UI at startup: the purchase button is disabled for TapTap and enabled for the
 * other platforms, and the inspector version string is shown in a text field.
 */
using UnityEngine;
using UnityEngine.UI;
public class OutputPlatform : MonoBehaviour
{
    public static OutputPlatform controller;
    /// <summary>
    /// 不同平台
    /// </summary>
    public enum PlatformType
    {
        AppStore,GooglePlay,TapTap
    }
    public PlatformType platform;
    public string versionNumber;
    [Space(10)]
    public Button IAPBtn;
    public Text versionNumberTxt;
    void Awake()
    {
        controller = this;
        if (platform == PlatformType.TapTap)
        {
            IAPBtn.interactable = false;
        }
        else
        {
            IAPBtn.interactable = true;
        }
        versionNumberTxt.text = versionNumber.ToString();
    }
}
