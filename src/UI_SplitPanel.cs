/*
 * Modal panel for splitting one backpack stack in two. It keeps the chosen count between 1 and
 * total minus 1, shows it in an input field, and on confirm hands both stack sizes to the backpack
 * panel. The black control panel opens and closes together with it.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_SplitPanel : MonoBehaviour {

    public InputField countInputTxt;
    private float allCount;
    private float count;

    public Button addCountBtn;
    public Button reduceCountBtn;

    public Button splitBtn;

	public void OnShowSplitPanel(float itemCount) {
        UI_GameCanvas.controller.OnOpenBlackCtrlPanel();
        gameObject.SetActive(true);
        allCount = itemCount;
        // Starts at half the stack, rounded down: a stack of 7 opens at 3.
        count = Mathf.FloorToInt(allCount / 2);
        resetCountShow();
    }

    public void OnCloseSplitPanel() {
        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
        gameObject.SetActive(false);
    }

    public void OnChangeCount(int change) {
        count += change;
        // Keeps both resulting stacks non-empty. With a total of 7, count stays within 1 to 6.
        count = Mathf.Clamp(count, 1f, allCount - 1f);
        resetCountShow();
    }

    public void OnChangeCountTxt() {
        // Text that is not a number sets count to 0, and the clamp below raises it to 1.
        float.TryParse(countInputTxt.text, out count);
        count = Mathf.Clamp(count, 1f, allCount - 1f);
        resetCountShow();
    }

    public void OnSplitClick() {
        // The remainder is passed first: a total of 7 with count 3 splits as 4 and 3.
        UI_GameCanvas.controller.BackpackPanel.SplitItemCount(allCount - count, count);
        OnCloseSplitPanel();
    }

    private void resetCountShow() {
        // Drops the fraction from typed input, so 2.7 becomes 2.
        count = Mathf.FloorToInt(count);
        countInputTxt.text = count.ToString();

        // A stack of 2 or fewer allows at most one split, so both step buttons are locked.
        if (allCount <= 2) {
            reduceCountBtn.interactable = false;
            addCountBtn.interactable = false;
        } else {
            if (count == 1)
                reduceCountBtn.interactable = false;
            else
                reduceCountBtn.interactable = true;

            if (count == allCount - 1)
                addCountBtn.interactable = false;
            else
                addCountBtn.interactable = true;
        }

        // Splitting is allowed only while IsHaveNullItem reports true.
        if (UI_GameCanvas.controller.BackpackPanel.IsHaveNullItem())
            splitBtn.interactable = true;
        else
            splitBtn.interactable = false;
    }

}
