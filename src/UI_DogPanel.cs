/*
 * Shows the dog's stats and name and handles renaming and release. Renaming saves the name through
 * DataManager. Releasing goes through a confirm panel that calls ReleaseDog and then closes the
 * dog panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DRADELIX;

public class UI_DogPanel : MonoBehaviour
{
    public Text exploreTxt;
    public Text warningTxt;
    public Text appetiteTxt;
    public Text loyalTxt;
    public Text dogNameTxt;

    [Header("Modify Dog Name")]
    public GameObject modifyDogNamePanel;
    public InputField dogNameIF;

    [Header("Release Conform")]
    public GameObject releaseConformPanel;

    //ui event
    public void OnDogHouseClick()
    {
        ShowDogPanel();
    }

    public void OnReleaseClick()
    {
        // The confirm panel opens over a control blocker, and both confirm and cancel close that
        // blocker again.
        UI_GameCanvas.controller.OnOpenBlackCtrlPanel();
        releaseConformPanel.SetActive(true);
    }

    //code
    public void OnCloseDogPanel()
    {
        HideDogPanel();
    }

    public void ShowDogPanel()
    {
        this.gameObject.SetActive(true);
        // The name label comes from saved data, not from the Dog object.
        dogNameTxt.text = DataManager.Instance.GetDogName();

        Dog dog = CareerController.Instance.people.GetDog();
        // Current values are rounded for display against their maximums, e.g. explore 12.6 of 20
        // shows 13/20.
        exploreTxt.text = Mathf.RoundToInt(dog.explore) + "/" + dog.maxExplore;
        warningTxt.text = Mathf.RoundToInt(dog.warning) + "/" + dog.maxWarning;
        appetiteTxt.text = Mathf.RoundToInt(dog.appetite) + "/" + dog.maxAppetite;
        loyalTxt.text = Mathf.RoundToInt(dog.loyal) + "/" + dog.maxLoyal;
    }

    public void HideDogPanel()
    {
        this.gameObject.SetActive(false);
        UI_GameCanvas.controller.OnCloseBlackPanel();
    }

    public void OnModifyDogNameClick()
    {
        modifyDogNamePanel.SetActive(true);
    }

    public void OnCloseModifyDogNameClick()
    {
        modifyDogNamePanel.SetActive(false);
    }

    public void OnModifyClick()
    {
        string nameStr = formatName();
        // Same rule as the character name, 1 to 6 characters after trimming; the rename panel
        // stays open in both cases.
        if (isNameMeetRequirements(nameStr))
        {
            dogNameTxt.text = nameStr;
            DataManager.Instance.SaveDogName(nameStr);
        }
        else
        {
            Debug.Log("不符合命名规则");
        }
    }

    private string formatName()
    {
        string name = dogNameIF.text;

        name = name.Trim();
        return name;
    }

    private bool isNameMeetRequirements(string name)
    {
        if (name.Length < 1 || name.Length > 6)
        {
            return false;
        }
        return true;
    }

    public void OnReleaseConformClick()
    {
        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
        // The dog is released before the panel hides, and the confirm panel is closed last.
        CareerController.Instance.people.ReleaseDog();
        HideDogPanel();
        releaseConformPanel.SetActive(false);
    }

    public void OnCloseReleaseConformClick()
    {
        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
        releaseConformPanel.SetActive(false);
    }
}
