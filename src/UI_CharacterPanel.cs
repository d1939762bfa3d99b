/*
 * Chooses the survivor and starts a run. On Start a saved run is resumed with its stored character
 * index. Otherwise the panel collects a character toggle, a name of 1 to 6 characters and the
 * difficulty toggles, saves them, and calls the same startSurvivalByPeople sequence a resumed run
 * uses.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_CharacterPanel : MonoBehaviour
{
    public Toggle[] characterToggles;
    [Space(20)]
    public string[] describes;
    [Space(20)]
    public string[] describeCNs;

    [Space(20)]
    public Text characterDescribeTxt;
    public Text characterDescribeCNTxt;
    [Space(20)]
    public Toggle openGameDescriptionToggle;
    public InputField nameIF;

    private int selectCharacterIndex;
    public Toggle simpleToggle;
    public Toggle difficultyToggle;

    private void Start()
    {
        // A saved run skips the panel entirely and reuses the stored character index.
        if (DataManager.Instance.IsHaveSurvivalLife())
        {
            OnCloseCharacterPanel();

            selectCharacterIndex = DataManager.Instance.GetCharacterIndex();
            startSurvivalByPeople();
        }
    }

    public void OnOpenCharacterPanel()
    {
        this.gameObject.SetActive(true);
    }

    public void OnCloseCharacterPanel()
    {
        this.gameObject.SetActive(false);
    }

    public void OnStartNewGame()
    {
        DataManager.Instance.DeleteAllData();

        Debug.Log("Name:" + formatName());
        string nameStr = formatName();
        if (isNameMeetRequirements(nameStr))
        {
            DataManager.Instance.SaveHaveSurvivalLife();
            DataManager.Instance.SavePlayerName(nameStr);
            DataManager.Instance.SaveCharacterIndex(selectCharacterIndex);
            // Both toggles are checked independently, so both flags can be saved together.
            if (simpleToggle.isOn)
            {
                DataManager.Instance.SaveSimpleGame();
            }
            if(difficultyToggle.isOn)
            {
                DataManager.Instance.SaveDifficultGame();
            }

            // Starting resources are handed out only after startSurvivalByPeople has selected and
            // initialised the character.
            startSurvivalByPeople();
            OnCloseCharacterPanel();
            CareerController.Instance.people.SetPeopleInitResources();
            if (openGameDescriptionToggle.isOn)
            {
                UI_GameCanvas.controller.TeachingPanel.OnShowTeachingPanel(true);
            }
        }
        else
        {
            Debug.Log("不符合命名规则");
        }
    }

    public void OnChangeCharacter()
    {
        for (int i = 0; i < characterToggles.Length; i++)
        {
            // The first toggle that is on wins; describes and describeCNs must be ordered like
            // characterToggles.
            if (characterToggles[i].isOn)
            {
                characterDescribeTxt.text = describes[i];
                characterDescribeCNTxt.text = describeCNs[i];
                selectCharacterIndex = i;
                break;
            }
        }
    }

    private void startSurvivalByPeople()
    {
        CareerController.Instance.SelectCharacter(selectCharacterIndex);
        CareerController.Instance.people.InitPeople();
        TimeController.Instance.StartTheDay();
        // Closing the equipment panel also closes the backpack, both without saving.
        UI_GameCanvas.controller.EquipmentPanel.OnCloseEquipmentPanel(false);
        UI_GameCanvas.controller.BackpackPanel.OnCloseBackpackPanel(false);
    }

    private string formatName()
    {
        string name = nameIF.text;

        name = name.Trim();
        return name;
    }

    private bool isNameMeetRequirements(string name)
    {
        // Length is measured after trimming, so " ab " counts as 2; an empty name or one over 6
        // characters fails.
        if (name.Length < 1 || name.Length > 6)
        {
            return false;
        }
        return true;
    }
}
