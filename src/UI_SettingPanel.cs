/*
 * Drives the settings panel. Opening it freezes game time, syncs the music and sound toggles from
 * AudioController, and fills the localized difficulty and character labels from DataManager.
 * Closing it restores the saved time scale and stores the darkness slider value. The toggles and
 * the save and exit buttons forward straight to AudioController and DataManager. The slider's
 * value divided by 255 sets the alpha of a black overlay image.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_SettingPanel : MonoBehaviour
{
    public Toggle musicToggle;
    public Toggle soundToggle;
    /// <summary>
    /// Time scale in effect when the panel was last opened. Each open overwrites it, so
    /// OnCloseSettingPanel restores the scale from the most recent open.
    /// </summary>
    private float lastTimeScale;
 
    public Text saveFinishTxt;

    public Text difficultyTxt;
    public Text occupationTxt;

    public Slider colorSlider;
    public Image colorImg;

    public void OnOpenSettingPanel()
    {
        gameObject.SetActive(true);
        saveFinishTxt.text = string.Empty;

        musicToggle.isOn = AudioController.Instance.IsMusicPlay();
        soundToggle.isOn = AudioController.Instance.IsSoundPlay();
        lastTimeScale = Time.timeScale;
        Time.timeScale = 0;
        // IsSimpleGame is checked before IsDifficultyGame, so if both were set the simple label
        // would win. With neither set, the normal label is shown.
        if (DRADELIX.LocalizationManager.instance.IsChinese()) {
            if (DataManager.Instance.IsSimpleGame)
            {
                difficultyTxt.text = "简单难度";
            }
            else if (DataManager.Instance.IsDifficultyGame)
            {
                difficultyTxt.text = "生存难度";
            }
            else
            {
                difficultyTxt.text = "正常难度";
            }
            // Only indices 0 to 7 are mapped. Any other index leaves occupationTxt showing
            // whatever it held before.
            switch (DataManager.Instance.GetCharacterIndex())
            {
                case 0:occupationTxt.text = "厨师"; break;
                case 1: occupationTxt.text = "工人"; break;
                case 2: occupationTxt.text = "医生"; break;
                case 3: occupationTxt.text = "消防员"; break;
                case 4: occupationTxt.text = "警察"; break;
                case 5: occupationTxt.text = "程序员"; break;
                case 6: occupationTxt.text = "间谍"; break;
                case 7: occupationTxt.text = "忍者"; break;
            }
        } else {

            if (DataManager.Instance.IsSimpleGame)
            {
                difficultyTxt.text = "Simple";
            }
            else if (DataManager.Instance.IsDifficultyGame)
            {
                difficultyTxt.text = "Survival";
            }
            else
            {
                difficultyTxt.text = "Normal";
            }
            switch (DataManager.Instance.GetCharacterIndex())
            {
                case 0: occupationTxt.text = "Chef"; break;
                case 1: occupationTxt.text = "Worker"; break;
                case 2: occupationTxt.text = "Doctor"; break;
                case 3: occupationTxt.text = "Firefighter"; break;
                case 4: occupationTxt.text = "Police"; break;
                case 5: occupationTxt.text = "Programmer"; break;
                case 6: occupationTxt.text = "Spy"; break;
                case 7: occupationTxt.text = "Ninja"; break;
            }
        }
    }

    public void OnCloseSettingPanel()
    {
        Time.timeScale = lastTimeScale;

        // The slider value is stored only here. Moving the slider while the panel is open changes
        // only the overlay until the panel closes.
        DataManager.Instance.SaveColorValue(colorSlider.value);
       

       gameObject.SetActive(false);
    }

    public void OnChangeMusic()
    {
        AudioController.Instance.SetMusicState(musicToggle.isOn);
    }
    public void OnChangeSound()
    {
        AudioController.Instance.SetSoundState(soundToggle.isOn);
    }

    public void OnSaveData()
    {
        Debug.Log("Save Data Click");

        DataManager.Instance.SaveGameData();


        if (LocalizationManager.instance.IsChinese())
        {
            saveFinishTxt.text = "存储完成";
        }else
        {
            saveFinishTxt.text = "Save Finish";
        }
    }
    public void OnExitGame()
    {
        Debug.Log("Save Data Click");

        DataManager.Instance.SaveGameData();

        Application.Quit();
    }

    public void OnGameDescriptionClick()
    {
        // Opens the teaching panel with false, so it neither touches the time scale nor offers the
        // start button. Time stays at the 0 this panel set.
        UI_GameCanvas.controller.TeachingPanel.OnShowTeachingPanel(false);
    }
    public void OnColorChange()
    {
        // Example: a slider value of 128 gives alpha 128/255, about 0.5, so the overlay is
        // half-dark black.
        colorImg.color = new Color(0, 0, 0, colorSlider.value/255);
    }
    public void ResetGameColor() {
        // Loads the stored value into both the slider and the overlay directly, without relying on
        // the slider's change handler.
        colorSlider.value = DataManager.Instance.GetColorValue();
        colorImg.color = new Color(0, 0, 0, colorSlider.value / 255);
    }
}
