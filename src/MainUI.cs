/*
 * Drives the main menu as one large panel that slides between pages: a horizontal row from the
 * settings page through home to three stage pages, with a level-grid page below each stage. Update
 * reads the pointer each frame and drags mainPanelRT along the first axis it moves on. On release
 * it picks the neighbouring page, and setting CurrentPanelType switches the module objects and the
 * page indicator. isDrag then lets the panel ease toward that page's fixed position. GotoUIPanel
 * and the Escape key change pages by code, RefreshUnLockState fills stage cards and lock images
 * from PlayerData, and other scripts pause dragging through IsAllowDrag.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainUI : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake; the shop reaches this menu through it, and a later Awake overwrites it.
    /// </summary>
    public static MainUI Instance = null;

    [Header("Buttons")]
    public Button GiftBtn;

    [Header("FirstStage")]
    public Image lockSectinImg1;
    [Header("SecondStage")]
    public Image lockSectinImg2;
    [Header("ThirdStage")]
    public Image lockSectinImg3;

    /// <summary>
    /// Stage cards filled by RefreshUnLockState; each card's CurrentStage decides whether it is
    /// shown as unlocked.
    /// </summary>
    public List<SectionCardPanel> SectionCardPanelList;
    /// <summary>
    /// Level-grid containers for stage one to three at indices 0 to 2; the release handler and
    /// reset index them directly, so the list needs at least three entries.
    /// </summary>
    public List<GameObject> SectionPanelList;

    /// <summary>
    /// Items whose stars RefreshUnlockLevelState redraws together.
    /// </summary>
    [SerializeField]
    private List<LevelItemInit> levelItemInitList = new List<LevelItemInit>();



    /// <summary>
    /// The container that is dragged and eased; its localPosition is moved toward the targets in
    /// uiPanelTypeVecDic.
    /// </summary>
    [SerializeField]
    private RectTransform mainPanelRT;

    /// <summary>
    /// Page from the previous change; the setter compares against it, so assigning the same page
    /// twice has no side effects.
    /// </summary>
    private UIPanelType lastPanelType = UIPanelType.HomeUI;
    private UIPanelType currentPanelType = UIPanelType.HomeUI;
    /// <summary>
    /// Cleared by the shop and during GotoUIPanel; while false, Update neither drags nor eases the
    /// panel, and Escape is ignored.
    /// </summary>
    [HideInInspector]
    public bool IsAllowDrag = true;

    /// <summary>
    /// Target localPosition of mainPanelRT for each page, filled once in Awake; a page without an
    /// entry would make the easing lookup throw KeyNotFoundException.
    /// </summary>
    private Dictionary<UIPanelType, Vector3> uiPanelTypeVecDic = new Dictionary<UIPanelType, Vector3>();

    /// <summary>
    /// startVec is the press point. isDrag turns easing on after release and off at the next press,
    /// so the finger has full control while it is held.
    /// </summary>
    private Vector3 startVec = Vector3.zero;
    private bool isDrag = false;
    /// <summary>
    /// Locked to the first axis that passes the 5-pixel threshold and kept for the rest of that
    /// press.
    /// </summary>
    private SlideDirection slideDirection;

    /// <summary>
    /// Enum bounds set in Awake: horizontal swipes work from SettingUI up to StageThree, and the
    /// level grids run from StageOneLevels to StageThreeLevels.
    /// </summary>
    private int horizontalSlideUplimit;
    private int horizontalSlideDownlimit;
    private int verticalSlideUplimit;
    private int verticalSlideDownlimit;

    /// <summary>
    /// Pointer positions of this frame and the previous one; their difference is the per-frame drag
    /// distance.
    /// </summary>
    private Vector3 currentVec;
    private Vector3 lastVec;

    public bool IsAllowExit = false;
    public bool IsDisplayScore = false;

    /// <summary>
    /// Eight objects shown or hidden per page by setModuleDisplayStatus, which indexes 0 to 7
    /// directly.
    /// </summary>
    [SerializeField]
    [Header("module manage")]
    private List<GameObject> moduleObjList = new List<GameObject>();

    public enum SlideDirection
    {
        None,
        Horizontal,
        Vertical
    }

    /// <summary>
    /// Assigning a new page runs its side effects in order: module visibility, then the page
    /// indicator (revealed when arriving from home or a level grid, then set to the stage index or
    /// hidden), then lastPanelType. The property does not move the panel; callers set isDrag or the
    /// position themselves.
    /// </summary>
    public UIPanelType CurrentPanelType
    {
        get
        {
            return currentPanelType;
        }
        set
        {
            currentPanelType = value;
            if (currentPanelType != lastPanelType)
            {
                setModuleDisplayStatus(currentPanelType);
                // Only pages ordered before StageOneLevels in the enum can reveal the indicator.
                if (currentPanelType < UIPanelType.StageOneLevels)
                {
                    showPage(currentPanelType, lastPanelType);
                }

                switch (currentPanelType)
                {
                    case UIPanelType.StageOne:
                        UIManager.Instance.PageIndex.ShowPageIndex(0);
                        break;
                    case UIPanelType.StageTwo:
                        UIManager.Instance.PageIndex.ShowPageIndex(1);
                        break;
                    case UIPanelType.StageThree:
                        UIManager.Instance.PageIndex.ShowPageIndex(2);
                        break;
                    // Every page that is not a stage hides the indicator; the null check covers an
                    // indicator UIManager does not have.
                    default:
                        if (UIManager.Instance.PageIndex != null)
                        {
                            UIManager.Instance.PageIndex.HidePage();
                        }
                        break;
                }
                lastPanelType = currentPanelType;
            }
        }
    }

    /// <summary>
    /// Reveals the page indicator only when the previous page was home or a level grid. When the
    /// new page is not a stage, the setter's default branch hides it again right after.
    /// </summary>
    private void showPage(UIPanelType currentPanelType, UIPanelType lastPanelType)
    {
        switch (lastPanelType)
        {
            case UIPanelType.HomeUI:
            case UIPanelType.StageOneLevels:
            case UIPanelType.StageTwoLevels:
            case UIPanelType.StageThreeLevels:
                UIManager.Instance.PageIndex.ShowPage();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Sets all eight module objects to a fixed on/off pattern for the page; an unlisted page
    /// leaves them untouched. Example: StageTwo shows entries 2, 3 and 4 and hides the rest.
    /// </summary>
    private void setModuleDisplayStatus(UIPanelType type)
    {
        switch (type)
        {
            case UIPanelType.SettingUI:
                moduleObjList[0].SetActive(true);
                moduleObjList[1].SetActive(true);
                moduleObjList[2].SetActive(false);
                moduleObjList[3].SetActive(false);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.HomeUI:
                moduleObjList[0].SetActive(true);
                moduleObjList[1].SetActive(true);
                moduleObjList[2].SetActive(true);
                moduleObjList[3].SetActive(false);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageOne:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(true);
                moduleObjList[2].SetActive(true);
                moduleObjList[3].SetActive(true);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageTwo:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(false);
                moduleObjList[2].SetActive(true);
                moduleObjList[3].SetActive(true);
                moduleObjList[4].SetActive(true);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageThree:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(false);
                moduleObjList[2].SetActive(false);
                moduleObjList[3].SetActive(true);
                moduleObjList[4].SetActive(true);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageOneLevels:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(false);
                moduleObjList[2].SetActive(false);
                moduleObjList[3].SetActive(false);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(true);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageTwoLevels:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(false);
                moduleObjList[2].SetActive(false);
                moduleObjList[3].SetActive(false);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(true);
                moduleObjList[7].SetActive(false);
                break;
            case UIPanelType.StageThreeLevels:
                moduleObjList[0].SetActive(false);
                moduleObjList[1].SetActive(false);
                moduleObjList[2].SetActive(false);
                moduleObjList[3].SetActive(false);
                moduleObjList[4].SetActive(false);
                moduleObjList[5].SetActive(false);
                moduleObjList[6].SetActive(false);
                moduleObjList[7].SetActive(true);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The slide limits and the position table must exist before the first CurrentPanelType
    /// assignment and the position lookup, hence this order. The panel snaps straight to the page
    /// stored in Game.Instance instead of easing there. If that page is HomeUI, the setter sees no
    /// change and skips its side effects.
    /// </summary>
    private void Awake()
    {
        Instance = this;

        horizontalSlideUplimit = (int)UIPanelType.StageThree;
        horizontalSlideDownlimit = (int)UIPanelType.SettingUI;
        verticalSlideUplimit = (int)UIPanelType.StageThreeLevels;
        verticalSlideDownlimit = (int)UIPanelType.StageOneLevels;

        initUIPanelLocalPos();
        CurrentPanelType = Game.Instance.CurrentUIPanelType;
        mainPanelRT.localPosition = new Vector3(uiPanelTypeVecDic[CurrentPanelType].x, uiPanelTypeVecDic[CurrentPanelType].y, mainPanelRT.localPosition.z);

        TipsConfig.Instance.Reset();
    }

    private void Start()
    {
        // Restores normal time on entering the menu, so Time.deltaTime, used by the easing, is not
        // zero.
        Time.timeScale = 1;
        // The gift button stays hidden once PlayerData reports IsTiYanGiftBagBuy.
        if (PlayerData.Instance.IsTiYanGiftBagBuy)
        {
            GiftBtn.gameObject.SetActive(false);
        }
        RefreshUnLockState();
    }

    private void Update()
    {
        mouseMoveForMobile();
        exitGame();
    }

    /// <summary>
    /// Follows one pointer through the press, hold and release phases of mouse button 0, which
    /// Unity also raises for the first touch by default.
    /// </summary>
    private void mouseMoveForMobile()
    {
        if (!IsAllowDrag)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            isDrag = false;
            startVec = Input.mousePosition;
            currentVec = Input.mousePosition;
            slideDirection = SlideDirection.None;
        }

        if (Input.GetMouseButton(0))
        {
            lastVec = currentVec;
            currentVec = Input.mousePosition;

            // Movement under 5 pixels from the press point is ignored, so a tap on a button does
            // not drag the menu.
            if (Vector3.Distance(currentVec, startVec) > 5)
            {
                // The axis is chosen once per press by the larger component. Moving 30 px right
                // and 10 px up picks Horizontal, and later vertical motion in that press is
                // ignored.
                if (slideDirection == SlideDirection.None)
                {
                    if (Mathf.Abs(currentVec.x - startVec.x) > Mathf.Abs(currentVec.y - startVec.y))
                    {
                        slideDirection = SlideDirection.Horizontal;
                    }
                    else
                    {
                        slideDirection = SlideDirection.Vertical;
                    }
                }

                switch (slideDirection)
                {
                    // The panel follows at 0.3 of the pointer's per-frame movement, so a 20-pixel
                    // frame moves it 6 units; z is forced to 0.
                    case SlideDirection.Horizontal:
                        float horizontalOffset = currentVec.x - lastVec.x;
                        mainPanelRT.localPosition = new Vector3(mainPanelRT.localPosition.x + 0.3f * horizontalOffset, mainPanelRT.localPosition.y, 0);
                        break;
                    case SlideDirection.Vertical:
                        float verticalOffset = currentVec.y - lastVec.y;
                        mainPanelRT.localPosition = new Vector3(mainPanelRT.localPosition.x, mainPanelRT.localPosition.y + 0.3f * verticalOffset, 0);
                        break;
                    default:
                        break;
                }
                
            }
        }

        // A release changes page only past 80 pixels from the press along the locked axis.
        // Otherwise the page stays, and the easing below pulls the panel back.
        if (Input.GetMouseButtonUp(0))
        {
            float releaseX = Input.mousePosition.x;
            // Dragging right steps to the previous enum page, clamped at SettingUI. The clamp
            // branch plays no sound because the page does not change. Pages above StageThree, the
            // level grids, ignore horizontal swipes.
            if (slideDirection == SlideDirection.Horizontal && releaseX - startVec.x > 80 && (int)CurrentPanelType <= horizontalSlideUplimit)
            {
                if ((int)CurrentPanelType - 1 < horizontalSlideDownlimit)
                {
                    CurrentPanelType = (UIPanelType)horizontalSlideDownlimit;
                }
                else
                {
                    CurrentPanelType = CurrentPanelType - 1;
                    MusicManager.Instance.ButtonClickAudio(0, null, 1f);
                }
                reset();
            }
            else if (slideDirection == SlideDirection.Horizontal && releaseX - startVec.x < -80 && (int)CurrentPanelType <= horizontalSlideUplimit)
            {
                // Mirror case: dragging left steps to the next enum page, clamped at StageThree.
                if ((int)CurrentPanelType + 1 > horizontalSlideUplimit)
                {
                    CurrentPanelType = (UIPanelType)horizontalSlideUplimit;
                }
                else
                {
                    CurrentPanelType = CurrentPanelType + 1;
                    MusicManager.Instance.ButtonClickAudio(0, null, 1f);
                }
                reset();
            }

            float releaseY = Input.mousePosition.y;
            // Dragging up from a level grid steps the enum value down by 3. An upward swipe on any
            // other page does nothing.
            if (slideDirection == SlideDirection.Vertical && releaseY - startVec.y > 80)
            {
                if ((int)CurrentPanelType >= verticalSlideDownlimit && (int)CurrentPanelType <= verticalSlideUplimit)
                {
                    CurrentPanelType = CurrentPanelType - 3;
                    reset();
                    MusicManager.Instance.ButtonClickAudio(0, null, 1f);
                }


            }
            else if (slideDirection == SlideDirection.Vertical && releaseY - startVec.y < -80 
                && (int)CurrentPanelType >= (int)UIPanelType.StageOne
                && (int)CurrentPanelType <= horizontalSlideUplimit 
                && PlayerData.Instance.UnlockStage >= (int)CurrentPanelType - 1)
            {
                // Dragging down from a stage page steps the enum value up by 3. The else-if above
                // allows this only when PlayerData.UnlockStage is at least the page's enum value
                // minus one.
                CurrentPanelType = CurrentPanelType + 3;
                reset();
                MusicManager.Instance.ButtonClickAudio(0, null, 1f);
            }

            // After every release, only the container for the current level grid stays active; on
            // any other page all of them are hidden.
            for (int i = 0; i < SectionPanelList.Count; i++)
            {
                SectionPanelList[i].SetActive(false);
            }
            switch (CurrentPanelType)
            {
                case UIPanelType.StageOneLevels:
                    SectionPanelList[0].SetActive(true);
                    break;
                case UIPanelType.StageTwoLevels:
                    SectionPanelList[1].SetActive(true);
                    break;
                case UIPanelType.StageThreeLevels:
                    SectionPanelList[2].SetActive(true);
                    break;
            }
            // Easing starts even when no swipe changed the page, which pulls a short drag back
            // into place.
            isDrag = true;
        }

        // Each frame the panel covers a share of the remaining gap. With Time.deltaTime 0.02, x
        // moves 12% and y 16% of the way. Mathf.Lerp clamps its factor at 1, so a frame longer
        // than 1/6 s snaps x to the target.
        if (isDrag)
        {
            mainPanelRT.localPosition = new Vector3(Mathf.Lerp(mainPanelRT.localPosition.x, uiPanelTypeVecDic[CurrentPanelType].x, Time.deltaTime * 6), Mathf.Lerp(mainPanelRT.localPosition.y, uiPanelTypeVecDic[CurrentPanelType].y, Time.deltaTime * 8), mainPanelRT.localPosition.z);
        }
    }

    /// <summary>
    /// Asks the current level grid to redisplay its stars or score, passing 0.1; other pages do
    /// nothing. Swipes and GotoUIPanel call it after changing page.
    /// </summary>
    private void reset()
    {
        switch (CurrentPanelType)
        {
            case UIPanelType.StageOneLevels:
                SectionPanelList[0].transform.GetComponent<LevelItemInit>().displayStarOrScore(0.1f);
                break;
            case UIPanelType.StageTwoLevels:
                SectionPanelList[1].transform.GetComponent<LevelItemInit>().displayStarOrScore(0.1f);
                break;
            case UIPanelType.StageThreeLevels:
                SectionPanelList[2].transform.GetComponent<LevelItemInit>().displayStarOrScore(0.1f);
                break;
        }
    }

    /// <summary>
    /// Dictionary.Add throws on a duplicate key, so this runs only once, from Awake. Home sits at
    /// the origin and settings 1100 units to one side. The stage pages lie the other way at 1100
    /// and then 750-unit steps, and each level grid shares its stage's x, 2000 units lower.
    /// </summary>
    private void initUIPanelLocalPos()
    {
        uiPanelTypeVecDic.Add(UIPanelType.SettingUI, new Vector3(1100, 0, 0));
        uiPanelTypeVecDic.Add(UIPanelType.HomeUI, new Vector3(0, 0, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageOne, new Vector3(-1100, 0, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageTwo, new Vector3(-1850, 0, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageThree, new Vector3(-2600, 0, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageOneLevels, new Vector3(-1100, -2000, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageTwoLevels, new Vector3(-1850, -2000, 0));
        uiPanelTypeVecDic.Add(UIPanelType.StageThreeLevels, new Vector3(-2600, -2000, 0));
    }

    /// <summary>
    /// Redraws the stars of each item in levelItemInitList.
    /// </summary>
    public void RefreshUnlockLevelState()
    {
        for (int i = 0; i < levelItemInitList.Count; i++)
        {
            levelItemInitList[i].DisPlayLevelStars();
        }
    }

    /// <summary>
    /// Reads PlayerData.UnlockStage once. Stage one's lock image is always hidden, and stages two
    /// and three keep theirs until unlocked. Any value outside 1 to 3 leaves those two images as
    /// they were.
    /// </summary>
    public void RefreshUnLockState()
    {
        int stage = PlayerData.Instance.UnlockStage;
        lockSectinImg1.gameObject.SetActive(false);
        switch (stage)
        {
            case 1:
                lockSectinImg2.gameObject.SetActive(true);
                lockSectinImg3.gameObject.SetActive(true);
                break;
            case 2:
                lockSectinImg2.gameObject.SetActive(false);
                lockSectinImg3.gameObject.SetActive(true);
                break;
            case 3:
                lockSectinImg2.gameObject.SetActive(false);
                lockSectinImg3.gameObject.SetActive(false);
                break;
            default:
                break;
        }
        // Each card at or below the unlocked stage totals score and stars over levels 1 to 20;
        // locked cards receive zeros and are not full.
        for (int i = 0; i < SectionCardPanelList.Count; i++)
        {
            var isFull = false;
            var sectionScore = 0;
            var currentStarCount = 0;

            SectionCardPanel card = SectionCardPanelList[i];
            if (card.CurrentStage <= stage)
            {
                for (int j = 0; j < 20; j++)
                {
                    var scores = PlayerData.Instance.GetCurrentStageLevelScore(card.CurrentStage, j + 1);
                    sectionScore += scores;
                    var stars = PlayerData.Instance.GetCurrentStageAndLevelStars(card.CurrentStage, j + 1);
                    currentStarCount += stars;
                }

               
                // A stage is full once its endless mode is recorded as unlocked. Otherwise,
                // reaching exactly 60 stars records that unlock now, so later refreshes take this
                // first branch.
                if (PlayerData.Instance.GetUnlockEndlessStage(card.CurrentStage))
                {
                    isFull = true;
                }
                else
                {
                    if (currentStarCount == 60)
                    {

                        isFull = true;
                        PlayerData.Instance.SetUnlockEndlessStage(card.CurrentStage);

                    }

                }

                Debug.LogError(card.CurrentStage + "|" + stage);
                card.SetCurrentStageInfo(true, isFull, sectionScore, currentStarCount);
            }
            else
            {
                card.SetCurrentStageInfo(false, isFull, sectionScore, currentStarCount);
            }
        }
    }

    /// <summary>
    /// Changes page by code. A level grid opens only when UnlockStage reaches its stage number (1,
    /// 2 or 3); a refused request returns with the page unchanged and dragging re-enabled. On
    /// success, isDrag makes Update ease the panel to the new page.
    /// </summary>
    public void GotoUIPanel(UIPanelType type)
    {
        IsAllowDrag = false;
        switch (type)
        {
            case UIPanelType.SettingUI:
            case UIPanelType.HomeUI:
            case UIPanelType.StageOne:
            case UIPanelType.StageTwo:
            case UIPanelType.StageThree:
                CurrentPanelType = type;
                break;
            case UIPanelType.StageOneLevels:
                if (PlayerData.Instance.UnlockStage < 1)
                {
                    IsAllowDrag = true;
                    return;
                }
                CurrentPanelType = type;
                reset();
                break;
            case UIPanelType.StageTwoLevels:
                if (PlayerData.Instance.UnlockStage < 2)
                {
                    IsAllowDrag = true;
                    return;
                }
                CurrentPanelType = type;
                reset();
                break;
            case UIPanelType.StageThreeLevels:
                if (PlayerData.Instance.UnlockStage < 3)
                {
                    IsAllowDrag = true;
                    return;
                }
                CurrentPanelType = type;
                reset();
                break;
            // Other page types change nothing but still start easing below.
            default:
                break;
        }

        IsAllowDrag = true;
        isDrag = true;
    }

    /// <summary>
    /// Escape works only while dragging is allowed, so not while the shop has it cleared. A level
    /// grid returns to its stage page, any other page goes home, and on home the SDK's exit call
    /// runs.
    /// </summary>
    private void exitGame()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && IsAllowDrag)
        {
            if (CurrentPanelType != UIPanelType.HomeUI)
            {

                if (CurrentPanelType == UIPanelType.StageOneLevels)
                {
                    GotoUIPanel(UIPanelType.StageOne);
                }
                else if (CurrentPanelType == UIPanelType.StageTwoLevels)
                {
                    GotoUIPanel(UIPanelType.StageTwo);
                }
                else if (CurrentPanelType == UIPanelType.StageThreeLevels)
                {
                    GotoUIPanel(UIPanelType.StageThree);
                }
                else
                {
                    GotoUIPanel(UIPanelType.HomeUI);
                }
            }
            else if (CurrentPanelType == UIPanelType.HomeUI)
            {
                SDKManager.Instance.SDK.DoExitGame();
            }
        }
    }

}
