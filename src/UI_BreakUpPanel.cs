/*
 * Runs one decomposition of a backpack item. OnShowBreakPanel reads the stack and its BreakUp
 * rules, and OnChangeBreakCount lets the player pick how many batches of limetBreakCount to break.
 * OnBreakUpClick starts the IE_break countdown, and when it ends the coroutine fills the result
 * slots, charges fatigue and shrinks the source stack. OnStopBreakUpClick aborts before any of
 * that, and OnCollectAll2Backpack moves results into the backpack. The source item, stack size and
 * batch count are shared fields set on opening and read by every later step.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DRADELIX;

public class UI_BreakUpPanel : MonoBehaviour
{
    [Header("分解操作面板")]
    public GameObject breakUpCtrlPanel;
    public Item breakItemShow;
    public Text breakNameTxt;
    public Text limitCountTxt;
    public Text breakCountTxt;
    public Text breakUseTimeTxt;
    public Button reduceCountBtn;
    public Button addCountBtn;
    public Button breakBtn;
    public AudioSource soundAudio;

    [Space(10)]
    [Header("分解屏蔽面板")]
    public GameObject breakUpStateObj;

    [Space(10)]
    [Header("分解结果面板")]
    public GameObject breakResultPanel;
    public Item[] breakResoultItems;
    public Image breakUpDownTimeImg;
    public GameObject breakAHalfObj;

    private Item breakItem;
    private BaseObject breakObj;
    private BreakUp breakUp;
    /// <summary>
    /// Counts batches, not items: with limetBreakCount 3, a value of 2 breaks 6 items and doubles
    /// both the time and every output count.
    /// </summary>
    private int breakCountIndex;//需要分解的数量
    private float haveCount;//已有的数量
    /// <summary>
    /// Kept so OnStopBreakUpClick can stop the running countdown.
    /// </summary>
    private Coroutine breakCoroutine;

    private int addIndexMax;//可以分解为的数量

    public void OnShowBreakPanel(Item item)
    {
        UI_GameCanvas.controller.OnOpenBlackCtrlPanel();
        this.gameObject.SetActive(true);
        breakUpCtrlPanel.SetActive(true);
        breakResultPanel.SetActive(false);

        breakObj = item.resourceObj.GetComponent<BaseObject>();
        breakUp = breakObj.GetComponent<BreakUp>();

        breakItem = item;
        breakCountIndex = 1;
        // The stack size is read back from the item's count label, so that label must hold a
        // number.
        haveCount = float.Parse(item.countTxt.text);

        // Integer division of whole units: 7 held with a limit of 3 gives 2 batches, while 2 held
        // gives 0, which disables breaking.
        addIndexMax = Mathf.FloorToInt(haveCount) / Mathf.FloorToInt(breakUp.limetBreakCount);

        breakItemShow.ResetGridItem(item);

        if (LocalizationManager.instance.IsChinese())
        {
            breakNameTxt.text = breakObj.NameCN;
            limitCountTxt.text = "每次分解最少数量：" + breakUp.limetBreakCount;
        }
        else
        {
            breakNameTxt.text = breakObj.NameEN;
            limitCountTxt.text = "Least each decomposition:" + breakUp.limetBreakCount;
        }

        // A zero change only clamps the batch count and refreshes the buttons and labels for the
        // newly shown item.
        OnChangeBreakCount(0);
    }

    //UI Event
    public void OnCloseBreakPanelClick()
    {
        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
        this.gameObject.SetActive(false);
    }

    public void OnChangeBreakCount(int change)
    {
        breakCountIndex += change;
        // With addIndexMax 0, Mathf.Clamp leaves 1 above the minimum and then caps it to 0, so the
        // index becomes 0 and both arrow buttons and the break button end up disabled.
        breakCountIndex = Mathf.Clamp(breakCountIndex, 1, addIndexMax);

        if (breakCountIndex <= 1)
        {
            reduceCountBtn.interactable = false;
        }
        else
        {
            reduceCountBtn.interactable = true;
        }

        if (breakCountIndex == addIndexMax)
        {
            addCountBtn.interactable = false;
        }
        else
        {
            addCountBtn.interactable = true;
        }

        breakCountTxt.text = (breakUp.limetBreakCount * breakCountIndex).ToString();
        breakUseTimeTxt.text = TimeController.Instance.ToFormatTime(breakUp.breakUseTime * breakCountIndex);

        if (addIndexMax < 1)
        {
            breakBtn.interactable = false;
        }
        else
        {
            breakBtn.interactable = true;
        }
    }

    public void OnBreakUpClick()
    {
        // Does nothing at all when the character cannot act, leaving the control panel open.
        if (!CareerController.Instance.people.IsCanOperation())
        {
            return;
        }
        breakUpCtrlPanel.SetActive(false);
        breakCoroutine = StartCoroutine(IE_break());

        UI_GameCanvas.controller.OnCloseBlackCtrlPanel();
    }

    private IEnumerator IE_break()
    {
        soundAudio.Play();
        // WaitForSeconds follows scaled time, so at scale 8 each 0.5 s step takes 1/16 of a real
        // second; afterwards the scale is set to 1, not to whatever it was before.
        Time.timeScale = 8;
        breakUpStateObj.SetActive(true);
        float downTime = breakUp.breakUseTime * breakCountIndex;
        // Example: breakUseTime 2 with 3 batches gives 6, so 12 steps drain the fill from 5.5/6
        // down to 0 in about 0.75 real seconds.
        while (downTime > 0)
        {
            downTime -= 0.5f;
            breakUpDownTimeImg.fillAmount = downTime / (breakUp.breakUseTime * breakCountIndex);
            yield return new WaitForSeconds(0.5f);
        }
        Time.timeScale = 1;
        soundAudio.Stop();
        breakUpStateObj.SetActive(false);
        breakResultPanel.SetActive(true);

        // Every slot is cleared first so outputs from an earlier break don't linger.
        for (int i = 0; i < breakResoultItems.Length; i++)
        {
            breakResoultItems[i].ResetGridItem(true);
        }

        for (int i = 0; i < breakResoultItems.Length; i++)
        {
            if (i < breakUp.breakUpData.Length)
            {
                breakResoultItems[i].gameObject.SetActive(true);
                int count = breakUp.breakUpData[i].Count * breakCountIndex;

                // A source item under 20% completeness yields half, floored but at least 1: 6
                // becomes 3 and 1 stays 1.
                if (breakItem.completeImg.fillAmount < 0.2f)
                {
                    count = Mathf.FloorToInt(count * 0.5f);
                    if (count < 1)
                    {
                        count = 1;
                    }
                    breakAHalfObj.SetActive(true);
                }
                else
                {
                    breakAHalfObj.SetActive(false);
                }
                // The character's Break stat adds 10% per point after any halving: 3 with Break 2
                // gives RoundToInt(3.6) = 4.
                count = Mathf.RoundToInt(count * (1 + CareerController.Instance.people.peopleData.Break/10f));

                breakResoultItems[i].
                    ResetGridItem(true, breakUp.breakUpData[i].ProduceObject.GetComponent<SpriteRenderer>().sprite,
                    count.ToString(),
                    breakUp.breakUpData[i].ProduceObject);
            }
            else
            {
                breakResoultItems[i].gameObject.SetActive(false);
            }
        }

        // Fatigue, stack reduction and the backpack refresh run only after the countdown finishes;
        // stopping early skips all of them.
        CareerController.Instance.people.ResetFatigue(breakUp.breakUseTime * breakCountIndex * 0.1f);

        // Example: 7 held, limit 3 and 2 batches leave 1.
        breakItem.ResetGridItem(breakItem, haveCount - breakUp.limetBreakCount * breakCountIndex);
        UI_GameCanvas.controller.BackpackPanel.CheckSelectIndexItemCount();
        UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
    }

    public void OnStopBreakUpClick()
    {
        StopCoroutine(breakCoroutine);
        Time.timeScale = 1;
        soundAudio.Stop();
        breakUpStateObj.SetActive(false);
        breakResultPanel.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void OnCloseBreakResultClick()
    {
        breakResultPanel.SetActive(false);
        this.gameObject.SetActive(false);
    }

    public void OnCollectAll2Backpack()
    {
        for (int i = 0; i < breakResoultItems.Length; i++)
        {
            if (breakResoultItems[i].resourceObj!=null)
            {
                float index = UI_GameCanvas.controller.BackpackPanel.
                            PutBackpackItem(breakResoultItems[i].showImg.sprite,
                            float.Parse(breakResoultItems[i].countTxt.text), 
                            breakResoultItems[i].resourceObj,
                            breakResoultItems[i].completeImg.fillAmount,
                            breakResoultItems[i].partObjIDStr);
                // A positive return is written back as this slot's count; otherwise the slot is
                // emptied.
                if (index > 0)
                {
                    breakResoultItems[i].ResetGridItem(breakResoultItems[i], index);
                }
                else
                {
                    breakResoultItems[i].ResetGridItem(true);
                }
            }
        }
        UI_GameCanvas.controller.BackpackPanel.ResetBackpackUseData();
    }
}
