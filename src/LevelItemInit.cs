/*
 * Sets up one stage's grid of level cards and switches them between showing stars and showing
 * scores. Awake numbers each card and then applies the saved unlock progress and star counts. The
 * toggle button flips MainUI's shared IsDisplayScore flag and animates every card, while the
 * direct variant switches the cards without a tween.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 关卡按钮初始化
/// </summary>
public class LevelItemInit : MonoBehaviour
{

    [SerializeField]
    private int currentStage;//当前的大关卡
    [SerializeField]
    private List<SectionCard> sectionCardList;
    [SerializeField]
    private Text starOrScoreText;
    private void Awake()
    {
        initWidgetDefaultValue();
        DisPlayLevelStars();

    }
    void Start()
    {

    }

    /// <summary>
    /// 直接显示星星或者分数
    /// </summary>
    public void DisplayStarOrScoreDirectly()
    {
        Debug.LogError("DDDDDDDDDDDD");
        if (MainUI.Instance)
        {
            // The label names the mode the button switches to: with IsDisplayScore true the cards
            // are told false and show the score, while the text reads the other option.
            if (MainUI.Instance.IsDisplayScore)
            {
                starOrScoreText.text = "星星";
                for (int i = 0; i < sectionCardList.Count; i++)
                {
                    sectionCardList[i].DisplayScoreOrStarsDirectly(false);

                }
            }
            else
            {
                starOrScoreText.text = "分数";
                for (int i = 0; i < sectionCardList.Count; i++)
                {
                    sectionCardList[i].DisplayScoreOrStarsDirectly(true);

                }
            }
        }
    }

    /// <summary>
    /// 显示关卡图标上的分数或者星星
    /// </summary>
    public void displayStarOrScore(float duration)
    {
        if (MainUI.Instance)
        {
            if (MainUI.Instance.IsDisplayScore)
            {
                starOrScoreText.text = "星星";
                for (int i = 0; i < sectionCardList.Count; i++)
                {
                    sectionCardList[i].DisplayScoreOrStars(false, duration);

                }
            }
            else
            {
                starOrScoreText.text = "分数";
                for (int i = 0; i < sectionCardList.Count; i++)
                {
                    sectionCardList[i].DisplayScoreOrStars(true, duration);

                }
            }
        }

    }

    /// <summary>
    /// 选择星星还是分数
    /// </summary>
    public void SwitchGetStarOrScoreStage()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        // The flag is flipped before the redraw so displayStarOrScore reads the new value; 0.4 is
        // the fade length of each half of the card swap.
        MainUI.Instance.IsDisplayScore = !MainUI.Instance.IsDisplayScore;
        displayStarOrScore(0.4f);
    }
    /// <summary>
    /// 初始化默认值
    /// </summary>
    private void initWidgetDefaultValue()
    {
        for (int i = 0; i < sectionCardList.Count; i++)
        {
            sectionCardList[i].worldId = currentStage;
            // Level ids are 1-based and follow list order, so the first card is level 1 of
            // currentStage.
            sectionCardList[i].levelId = i + 1;
            sectionCardList[i].levelText.text = (i + 1).ToString();
        }
    }

    /// <summary>
    /// 显示星星
    /// </summary>
    public void DisPlayLevelStars()
    {
        int unlockStage = PlayerData.Instance.UnlockStage;
        int unlockLevel = PlayerData.Instance.UnlockLevel;
        // A stage beyond the unlocked one is left untouched, so its cards keep whatever lock and
        // star state they already have.
        if (unlockStage >= currentStage)
        {
            if (sectionCardList == null)
            {
                initWidgetDefaultValue();
            }
            for (int i = 0; i < sectionCardList.Count; i++)
            {
                // Earlier stages are fully open; in the current unlocked stage only cards up to
                // UnlockLevel open. For example, currentStage 2, UnlockStage 2 and UnlockLevel 5
                // unlock cards 1 to 5 with their saved stars, and cards 6 onward are locked with 0
                // stars.
                if (unlockStage - currentStage >= 1)
                {
                    sectionCardList[i].Locked = false;
                    sectionCardList[i].StarNum = PlayerData.Instance.GetCurrentStageAndLevelStars(currentStage, i + 1);
                }
                else
                {
                    if (i + 1 <= unlockLevel)
                    {
                        sectionCardList[i].Locked = false;
                        sectionCardList[i].StarNum = PlayerData.Instance.GetCurrentStageAndLevelStars(currentStage, i + 1);
                    }
                    else
                    {
                        sectionCardList[i].Locked = true;
                        sectionCardList[i].StarNum = 0;
                    }
                }
            }
        }

    }

}
