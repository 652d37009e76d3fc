/*
 * Slides the level select panel in and out and starts the chosen level, behaving differently in
 * the main menu scene and in a running game. OpenLevelSelectUI refreshes every prop item and
 * stores the stage and level. StarGame spends stamina and hands off to gotoGame, which either
 * loads the loading scene or, in game, fades to black and calls LevelManager.PlayGame. clickFlag
 * is reset on each open, so a start happens only once per opening. Start sets the positions the
 * tweens use, so it must run before the panel opens.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class LevelSelectManager : MonoBehaviour
{
    [SerializeField]
    private GameObject maskGO;
    [SerializeField]
    private GameObject levelSelectRootGO;
    [SerializeField]
    private GameObject helpInfo;
    [SerializeField]
    private GameObject helpInfoMask;
    [SerializeField]
    private Text stageText;
    [SerializeField]
    private Text levelText;
    [SerializeField]
    private List<LevelPropSelectItem> levelPropSelectItemList;

    private int currentStage;
    private int currentLevel;

    private Vector3 startPos;
    private Vector3 endPos;
    private bool clickFlag;

    void Start()
    {
        startPos = levelSelectRootGO.transform.localPosition;
        // The shown position is 1150 units below the resting position recorded above.
        endPos = new Vector3(startPos.x, startPos.y - 1150, startPos.z);
    }

    public void OpenLevelSelectUI(int stage, int level)
    {
        GC.Collect();
        clickFlag = false;
        if (MainUI.Instance)
        {
            // Main menu dragging stays off while the panel is open; closeLevelSelectUICallBack
            // turns it back on.
            MainUI.Instance.IsAllowDrag = false;
        }
        for (int i = 0; i < levelPropSelectItemList.Count; i++)
        {
            levelPropSelectItemList[i].InitItem();
        }
        currentStage = stage;
        currentLevel = level;
        stageText.text = stage.ToString();
        levelText.text = level.ToString();
        maskGO.SetActive(true);
        levelSelectRootGO.SetActive(true);
        // SetUpdate(true) makes the tween ignore Time.timeScale, so the panel still moves while
        // time is stopped at 0.
        levelSelectRootGO.transform.DOLocalMove(endPos, 0.5f).SetUpdate( true).SetEase(Ease.OutBack);
    }

    public void CloseLevelSelectUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        if (Application.loadedLevelName.Equals("MainUI"))
        {
            maskGO.SetActive(false);
            levelSelectRootGO.transform.DOLocalMove(startPos, 0.4f).SetUpdate( true).SetEase(Ease.OutBack).OnComplete(closeLevelSelectUICallBack);
        }
        else
        {
            // While the pay UI shows, closing does nothing. With the pause flag set, the panel
            // slides away and time resumes unless Main reports a pause. Otherwise time resumes and
            // the loading scene loads with IsEnterUIScene set.
            if (!ResultAccounts.instanse.isShowPayUI)
            {
                if (ResultAccounts.instanse.isShowPauseUI)
                {
                    maskGO.SetActive(false);
                    ResultAccounts.instanse.isShowPauseUI = false;
                    if (!Main.instance.IsPause)
                    {
                        Time.timeScale = 1;
                    }
                    levelSelectRootGO.transform.DOLocalMove(startPos, 0.4f).SetUpdate( true).SetEase(Ease.OutBack).OnComplete(closeLevelSelectUICallBack);
                }
                else
                {
                    Time.timeScale = 1;
                    Game.Instance.IsEnterUIScene = true;
                    Application.LoadLevelAsync("loading");
                }
            }
        }
    }

    private void closeLevelSelectUICallBack()
    {
        // If the panel is reopened during the 0.4 s slide out, the mask is active again, so the
        // panel stays visible and dragging stays off.
        if (maskGO.activeSelf)
        {
            return;
        }
        levelSelectRootGO.SetActive(false);
        if (MainUI.Instance)
        {
            MainUI.Instance.IsAllowDrag = true;
        }
       
    }

    public void StarGame()
    {
        // A start already under way (gotoGame has run) takes no more stamina.
        if(clickFlag)
        {
            return;
        }
        // Costs 5 stamina. The stage and level are stored in PlayerData before gotoGame runs.
        if(PlayerData.Instance.SubtractStamina(5))
        {
            Game.Instance.CurrentMode = GameMode.Normal;

            PlayerData.Instance.CurrentSelectedStage = currentStage;
            PlayerData.Instance.CurrentSelectedLevel = currentLevel;
            // ButtonClickAudio runs gotoGame at once; the delay is not used.
            MusicManager.Instance.ButtonClickAudio(0, gotoGame, 0.5f);
        }
        else
        {
            MusicManager.Instance.ButtonClickAudio(0);
            // On failure, the main menu only shows a message; in game, the pay function also
            // offers a quick stamina purchase.
            if(Application.loadedLevelName.Equals("MainUI"))
            {
                UIManager.Instance.InformUIInstance.ShowInformUIMessage("体力不足");
            }else
            {
                Debug.LogError("游戏中体力不足");
                ResultAccounts.instanse.PayFunctionInstance.ShowInformUIMessage("游戏中体力不足");
                ResultAccounts.instanse.PayFunctionInstance.BuyStaminaQuickly();
            }
        }
    }

    public void OpenHelpInfo()
    {
        helpInfoMask.SetActive(true);
        helpInfo.SetActive(true);
    }

    public void CloseHelpInfo()
    {
        helpInfoMask.SetActive(false);
        helpInfo.SetActive(false);
    }

    private void gotoGame()
    {
        if(!clickFlag)
        {
            clickFlag = true;
            // From the menu, the loading overlay covers the menu while the loading scene loads
            // asynchronously. In game, the loading image fades to black, ignoring timescale, and
            // only then is PlayGame called with the stored stage and level.
            if (Application.loadedLevelName.Equals("MainUI"))
            {
                Game.Instance.IsEnterUIScene = false;
                LoadingForMainUI.Instance.ShowLoadingUI();
                Application.LoadLevelAsync("loading");
            }
            else
            {
                Game.Instance.IsEnterUIScene = true;
                ResultAccounts.instanse.LoadingImg.gameObject.SetActive(true);
                ResultAccounts.instanse.LoadingImg.DOColor(Color.black,0.4f).SetUpdate(true).OnComplete(()=> {
                    LevelManager.Instance.PlayGame(currentStage, currentLevel);
                });
            }
        }
         
    }
}
