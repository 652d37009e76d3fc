using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Diagnostics;
#if UNITY_EDITOR
using UnityEditor;
#endif
using Debug = UnityEngine.Debug;

public class ReporterGUI : MonoBehaviour
{
    Reporter reporter;

    void Awake()
    {
        reporter = gameObject.GetComponent<Reporter>();
    }

    void OnGUI()
    {
        reporter.OnGUIDraw();
    }
}

public class Rotate : MonoBehaviour
{
    Vector3 angle;
    void Start()
    {
        angle = transform.eulerAngles;
    }
    void Update()
    {
        angle.y += Time.deltaTime * 100;
        transform.eulerAngles = angle;
    }
}


[AddComponentMenu("Selrazo/ShowFPS")]
public class ShowFPS : MonoBehaviour
{
    static float milliSecond;
    static float fps;
    static float deltaTime;

    static int count = 0;
    void OnGUI()
    {
        if (++count > 10)
        {
            count = 0;
            milliSecond = deltaTime * 1000.0f;
            fps = 1.0f / deltaTime;
        }

        string text = string.Format(" 当前每帧渲染间隔：{0:0.0} ms ({1:0.} 帧每秒)", milliSecond, fps);

        GUILayout.Label(text);
    }

    void Update()
    {
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
    }
}

/// <summary>
/// EndlessUI
/// </summary>
public class EndlessUI : MonoBehaviour, IEndlessUI
{
    [SerializeField]
    private Transform rootUI;

    [SerializeField]
    private Transform CurScoreUI;
    private int curScore = 0;
    [SerializeField]
    private Text HighRecord;
    [SerializeField]
    private Text TotalScore;
    [SerializeField]
    private Text CurScore;
    [SerializeField]
    private Text CurMult;

    private Vector3 startMenuPos;
    private Vector3 endMenuPos;

    // Use this for initialization
    void Start()
    {
        startMenuPos = rootUI.localPosition;
        endMenuPos = new Vector3(rootUI.localPosition.x, rootUI.localPosition.y - rootUI.GetComponent<RectTransform>().rect.height, rootUI.localPosition.z);
    }

    public void ShowCurScoreUI()
    {
        CurScoreUI.gameObject.SetActive(true);
    }
    /// <summary>
    /// 显示胜利界面
    /// </summary>
    public void ShowEndlessVictoryUI()
    {
        EndlessModeData.Instance.CurrentStageTotalScoreRecord = curScore;
        GameStatusSingleplayer.instance.updateEndlessMultiplier();

        //赠送球
        PlayerData.Instance.RemainBalls = Main.instance.Balls + 1;
        
    }

    public void updateEndlessMultiplier()
    {

        if (PlayerData.Instance.EndlessMultiplier < 10)
        {
            PlayerData.Instance.EndlessMultiplier = GameStatusSingleplayer.instance.BallsThrown == 1 ? ++PlayerData.Instance.EndlessMultiplier : 1;
        }
    }

    /// <summary>
    /// 显示失败界面
    /// </summary>
    public void ShowEndlessFailUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.gameObject.SetActive(true);
        rootUI.GetChild(0).gameObject.SetActive(true);
        ResultAccounts.instanse.PayFunction.gameObject.SetActive(false);
        //记录分数
        PlayerData.Instance.SetCurrentStageHighestRecord(PlayerData.Instance.CurrentSelectedStage, curScore);

        HighRecord.text = PlayerData.Instance.GetCurrentStageHighestRecord(PlayerData.Instance.CurrentSelectedStage) + string.Empty;
        TotalScore.text = curScore + string.Empty;

        CurScoreUI.gameObject.SetActive(false);

        //这里清空记录
        EndlessModeData.Instance.CurrentStageTotalScoreRecord = 0;
        PlayerData.Instance.EndlessMultiplier = 0;

        rootUI.DOLocalMove(endMenuPos, 1).SetUpdate(true).SetEase(Ease.InOutQuint).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }

    public void SetCurScore()
    {
        if (PlayerData.Instance.CurrentSelectedLevel != 1)
        {
            curScore = EndlessModeData.Instance.CurrentStageTotalScoreRecord;
            CurScore.text = curScore + string.Empty;

            if (PlayerData.Instance.EndlessMultiplier == 1)
            {
                CurMult.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                CurMult.transform.parent.gameObject.SetActive(true);
                CurMult.text = "X " + PlayerData.Instance.EndlessMultiplier;
            }
        }
        else
        {
            EndlessModeData.Instance.CurrentStageTotalScoreRecord = 0;
            PlayerData.Instance.EndlessMultiplier = 1;
        }

    }

    /// <summary>
    /// 无限模式增加分数
    /// </summary>
    public void UpdateCurScore()
    {

        if (Main.instance.IsPause)
        {
            return;
        }
        if (PlayerData.Instance.EndlessMultiplier == 0)
        {
            PlayerData.Instance.EndlessMultiplier = 1;
        }
        curScore += PlayerData.Instance.EndlessMultiplier;
        CurScore.text = curScore + string.Empty;
    }
}
/// <summary>
/// FailUI
/// </summary>
public class FailUI : MonoBehaviour, IFailUI
{
    [SerializeField]
    private Transform rootUI;


    private float timeScaleValue;
    private Vector3 startMenuPos;
    private Vector3 endMenuPos;
    // Use this for initialization
    void Start()
    {
        startMenuPos = rootUI.localPosition;
        endMenuPos = new Vector3(rootUI.localPosition.x, rootUI.localPosition.y - rootUI.GetComponent<RectTransform>().rect.height, rootUI.localPosition.z);
    }

    public void ShowFailUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.gameObject.SetActive(true);
        Debug.LogError("ShowFail");
        rootUI.parent.localPosition = Vector3.zero;
        rootUI.DOLocalMove(endMenuPos, 1).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }

    public void HideFailUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.DOLocalMove(startMenuPos, 1).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }
}
/// <summary>
/// MenuUI
/// </summary>
public class MenuUI : MonoBehaviour, IMenuUI
{
    [SerializeField]
    private Transform rootUI;

    [SerializeField]
    private Sprite MusicOn;
    [SerializeField]
    private Sprite MusicOff;
    [SerializeField]
    private Image Music;

    private Vector3 startMenuPos;
    private Vector3 endMenuPos;
    private Vector3 hideMenuPos;
    // Use this for initialization
    void Start()
    {
        startMenuPos = rootUI.localPosition;
        endMenuPos = new Vector3(rootUI.localPosition.x, rootUI.localPosition.y - rootUI.GetComponent<RectTransform>().rect.height, rootUI.localPosition.z);
        hideMenuPos = new Vector3(rootUI.localPosition.x, rootUI.localPosition.y + rootUI.GetComponent<RectTransform>().rect.height, rootUI.localPosition.z);
    }

    public void ShowMenuUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.DOLocalMove(endMenuPos, 1).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }
    public void CloseMenuUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.DOLocalMove(startMenuPos, 1).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }
    public void HideMenuUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.DOLocalMove(hideMenuPos, 1).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() =>
        {
            ResultAccounts.instanse.AnimationLock = false;
        });
    }



    public void ChangeMusicIcon()
    {
        if (ResultAccounts.instanse.AnimationLock)
        {
            return;
        }
        if (PlayerData.Instance.IsMute)
        {
            Music.sprite = MusicOff;
        }
        else
        {
            Music.sprite = MusicOn;
        }
    }
    public void Mute()
    {
        PlayerData.Instance.IsMute = !PlayerData.Instance.IsMute;
        if (PlayerData.Instance.IsMute)
        {
            MusicManager.Instance.Pause();
            Music.sprite = MusicOff;
        }
        else
        {
            MusicManager.Instance.ButtonClickAudio(0, null, 1);
            MusicManager.Instance.Play(0);
            Music.sprite = MusicOn;
        }
    }
}
public class ResultAccounts : MonoBehaviour
{
    public static ResultAccounts instanse;

    [SerializeField]
    private GameObject VictoryUI;
    private IVictoryUI iVictoryUI;
    [SerializeField]
    private GameObject FailUI;
    private IFailUI iFailUI;
    [SerializeField]
    private GameObject EndlessUI;
    private IEndlessUI iEndlessUI;
    [SerializeField]
    private GameObject MenuUI;
    private IMenuUI iMenuUI;
    [SerializeField]
    private GameObject TipsUI;
    private ITipsUI iTipsUI;

    [HideInInspector]
    public bool isGameOver;
    [HideInInspector]
    public bool AnimationLock;
    [HideInInspector]
    public bool isShowPauseUI;
    [HideInInspector]
    public bool isShowPayUI;

    public Transform PayFunction;
    public PayFunction PayFunctionInstance;
    public Image LoadingImg;

    [SerializeField]
    private Image blurImg;
    
    public Text hpText;

    public LevelSelectManager LevelSelectInstance;
    public float TimeScaleValue;
    void Awake()
    {
        instanse = this;
    }
    // Use this for initialization
    void Start()
    {
        iFailUI = FailUI.GetInterface<IFailUI>();
        iVictoryUI = VictoryUI.GetInterface<IVictoryUI>();
        iEndlessUI = EndlessUI.GetInterface<IEndlessUI>();
        iMenuUI = MenuUI.GetInterface<IMenuUI>();
        iTipsUI = TipsUI.GetInterface<ITipsUI>();

        closeBlurEffect();

        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            PayFunction.gameObject.SetActive(false);
            iEndlessUI.ShowCurScoreUI();
            iEndlessUI.SetCurScore();
        }

        iMenuUI.ChangeMusicIcon();
        iTipsUI.ShowTipsUI();
    }

    void OnDisable()
    {
        closeBlurEffect();
    }

    public void GoBackMainUI()
    {
        Debug.LogError("enter");
        if (instanse.AnimationLock)
        {
            return;
        }
        UnityEngine.Debug.LogError("GoBackMainUI");
        Time.timeScale = 1;
        MusicManager.Instance.ButtonClickAudio(1, () =>
        {
            Game.Instance.IsEnterUIScene = true;
            Application.LoadLevelAsync("loading");
        }, 0.5f);
    }
    public void ReplayCurrentLevel(bool f=false)
    {
        Debug.LogError("enter");
        if (instanse.AnimationLock)
        {
            return;
        }

        isShowPauseUI = !isGameOver;
        Time.timeScale = TimeScaleValue;
        PlayerData.Instance.IsResurgence = false;
        MusicManager.Instance.ButtonClickAudio(1, () =>
        {
            if (Game.Instance.CurrentMode != GameMode.Endless)
            {
                Debug.LogError("enter");
                CloseVictory();
                CloseFail();
                LevelSelectInstance.OpenLevelSelectUI(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel);
            }
            else
            {
                PlayerData.Instance.CurrentSelectedLevel = 1;
                LevelManager.Instance.PlayGame(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel);
            }
        },0.3f);
    }
    public void GotoNextLevel()
    {
        // The stars the result showed, as the unlock judged them; endless play has none and goes on.
        if (Game.Instance.CurrentMode != GameMode.Endless && GetStars() == 0 && PlayerData.Instance.CurrentSelectedStage == PlayerData.Instance.UnlockStage && PlayerData.Instance.CurrentSelectedLevel == PlayerData.Instance.UnlockLevel)
        {
            PayFunctionInstance.ShowInformUIMessage("0星无法解锁下一关", 3);
            return;
        }

        if (Game.Instance.CurrentMode != GameMode.Endless && PlayerData.Instance.CurrentSelectedStage == 3 && PlayerData.Instance.CurrentSelectedLevel == 20)
        {
            PayFunctionInstance.ShowInformUIMessage("持续更新，敬请期待", 3);
            return;
        }

        Time.timeScale = TimeScaleValue;
        MusicManager.Instance.ButtonClickAudio(0, null, 1);

        PlayerData.Instance.CurrentSelectedLevel++;
        int CurrentStage = PlayerData.Instance.CurrentSelectedStage;
        int CurrentLevel = PlayerData.Instance.CurrentSelectedLevel;//现在变为下一关了
        //先判断不同模式自动关闭情况
        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            if (CurrentLevel <= 20)
            {
                LevelManager.Instance.PlayGame(CurrentStage, CurrentLevel);
            }
            else
            {
                PlayerData.Instance.CurrentSelectedLevel = 1;
                CurrentLevel = PlayerData.Instance.CurrentSelectedLevel;
                LevelManager.Instance.PlayGame(CurrentStage, CurrentLevel);

            }
        }
        else
        {
            if (CurrentLevel <= 20)
            {
                CloseVictory();
                LevelSelectInstance.OpenLevelSelectUI(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel);
            }
            else
            {
                Debug.LogError("CurrentSelectLevel:-->" + PlayerData.Instance.CurrentSelectedLevel + "<--UnlockStage-->" + PlayerData.Instance.UnlockStage);
                if (PlayerData.Instance.CurrentSelectedStage < PlayerData.Instance.UnlockStage || PlayerData.Instance.GetCurrentStageTotalStars(PlayerData.Instance.CurrentSelectedStage) > StageConfig.Instance.PassStarsArray[PlayerData.Instance.CurrentSelectedStage])
                {
                    CurrentStage = CurrentStage + 1;
                    CurrentLevel = 1;
                    if (CurrentStage <= 3)
                    {
                        PlayerData.Instance.CurrentSelectedStage = CurrentStage;
                        PlayerData.Instance.CurrentSelectedLevel = CurrentLevel;
                    }
                    Debug.LogError("显示扣除体力的面板");

                    CloseVictory();
                    LevelSelectInstance.OpenLevelSelectUI(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel);
                }
                else
                {
                    LevelManager.Instance.EnterMainUI();
                }
            }
        }

    }
    public void Mute()
    {
        if (instanse.AnimationLock)
        {
            return;
        }
        iMenuUI.Mute();
    }

    public void ShowVictory()
    {
        showBlurEffect();
        if (Main.instance.IsPause)
        {
            return;
        }
        MusicManager.Instance.PlayClip(AudioType.Win, Vector3.zero);
        Main.instance.IsPause = true;
        isGameOver = true;
        Time.timeScale = TimeScaleValue;
        iMenuUI.HideMenuUI();
        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            iEndlessUI.ShowEndlessVictoryUI();
            instanse.GotoNextLevel();
            //进入下一关

        }
        else
        {
            iVictoryUI.ShowVictoryUI();
        }
    }
    public void CloseVictory()
    {
        iVictoryUI.HideVictoryUI();
    }

    //返回根据当前选关得出的星星数
    public int GetStars()
    {
        return iVictoryUI.GetStars();
    }
    public void ShowFail()
    {
        showBlurEffect();
        if (Main.instance.IsPause)
        {
            return;
        }
        MusicManager.Instance.PlayClip(AudioType.Fail, Vector3.zero);
        Main.instance.IsPause = true;
        Time.timeScale = TimeScaleValue;
        iMenuUI.HideMenuUI();
        
        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            if(!PlayerData.Instance.IsResurgence)
            {
                Resurgence();
            }
            else
            {
                iEndlessUI.ShowEndlessFailUI();
                isGameOver = true;
            }
        }
        else
        {
            iFailUI.ShowFailUI();
            isGameOver = true;
        }

    }
    public void ResurgenceReplay()
    {
        iEndlessUI.ShowEndlessFailUI();
        isGameOver = true;
    }
    public void CloseFail()
    {
        iFailUI.HideFailUI();
    }
    public void AddEndlessScore()
    {
        iEndlessUI.UpdateCurScore();
    }
    public void Resurgence()
    {
        iTipsUI.OpenResurgenceUI();
    }
    public void Play()
    {
        if (Main.instance.IsPause)
        {
            Time.timeScale = 1;
            iMenuUI.CloseMenuUI();
            Main.instance.IsPause = false;
        }
        MusicManager.Instance.ButtonClickAudio(1, null, 1);
    }
    public void Pause()
    {
        MusicManager.Instance.ButtonClickAudio(1, null, 1);
        if (!Main.instance.IsPause && !GameStatusSingleplayer.instance.OverFlag)
        {
            Time.timeScale = TimeScaleValue;
            iMenuUI.ShowMenuUI();
            Main.instance.IsPause = true;
        }
    }
    /// <summary>
    /// 等级提示
    /// </summary>
    public void ShowTips()
    {
        iTipsUI.ShowTipsUI();
    }

    public void CloseTips()
    {
        iTipsUI.CloseTipsUI();
    }
    #region 特效系统
    /// <summary>
    /// 关闭背部特效
    /// </summary>
    public void closeBlurEffect()
    {
    }

    /// <summary>
    /// 展示背部特效
    /// </summary>
    public void showBlurEffect()
    {
    }

    IEnumerator blurIEnumerator()
    {
        float blurValue = 0;
        while (blurValue < 5)
        {
            blurValue += 0.05f;
            blurImg.material.SetFloat("_blurSizeXY", blurValue);
            yield return new WaitForEndOfFrame();
        }
    }
    #endregion
}
/// <summary>
/// TipsUI
/// </summary>
public class TipsUI : MonoBehaviour, ITipsUI
{
    [SerializeField]
    private Transform rootUI;
    [SerializeField]
    private GameObject maskGo;

    [SerializeField]
    private Transform resurgenceUI;

    [SerializeField]
    private Transform tipsCamera;

    [SerializeField]
    private GameObject[] Cans;
    [SerializeField]
    private Text timer;
    [SerializeField]
    private Text titleText;
    [SerializeField]
    private Text hintText;

    //时间定义
    private float timeValue=10;
    //标记是否计数
    private bool isCounting;
    private float startTime;

    public void ShowTipsUI()
    {

        //tip弹窗的内容
        if (Game.Instance.CurrentMode == GameMode.Normal)
        {
            int stage = PlayerData.Instance.CurrentSelectedStage;
            int level = PlayerData.Instance.CurrentSelectedLevel;
            string key = stage + "-" + level;
            var tipsDic = TipsConfig.Instance.TipsDic;
            //检测键值对是否已经存在
            if (!tipsDic.ContainsKey(key))
            {
                //若不存在，表示第一次出现，则用此键新建一个
                tipsDic.Add(key, false);
            }
            else
            {
                //key已存在，则directly return;
                return;
            }

            switch (key)
            {
                case "1-5":
                    Cans[0].SetActive(true);
                    tipsDic[key] = true;
                    tipsCamera.gameObject.SetActive(true);
                    maskGo.SetActive(true);
                    rootUI.gameObject.SetActive(true);
                    Time.timeScale = ResultAccounts.instanse.TimeScaleValue;
                    titleText.text = "爆炸罐";
                    hintText.text = "撞到后会爆炸，炸开周围的罐子...";
                    PlayAnimation();
                    break;
                case "1-13":
                    Cans[1].SetActive(true);
                    tipsDic[key] = true;
                    tipsCamera.gameObject.SetActive(true);
                    maskGo.SetActive(true);
                    rootUI.gameObject.SetActive(true);
                    Time.timeScale = ResultAccounts.instanse.TimeScaleValue;
                    titleText.text = "奖励罐";
                    hintText.text = "撞到后会额外奖励一个球...";
                    PlayAnimation();


                    break;
                case "3-1":
                    Cans[2].SetActive(true);
                    tipsDic[key] = true;
                    tipsCamera.gameObject.SetActive(true);
                    maskGo.SetActive(true);
                    rootUI.gameObject.SetActive(true);
                    Time.timeScale = ResultAccounts.instanse.TimeScaleValue;
                    titleText.text = "毒气罐";
                    hintText.text = "撞掉该罐子后会扣除3000分，小心哦...";
                    PlayAnimation();
                    break;
                default:
                    break;
            }
        }
    }

    public void CloseTipsUI()
    {
        rootUI.DOLocalMoveY(rootUI.localPosition.y + rootUI.GetComponent<RectTransform>().rect.height, 1).SetUpdate(true).SetEase(Ease.InOutQuint).OnComplete(() =>
        {
            rootUI.gameObject.SetActive(false);
            maskGo.SetActive(false);
            //游戏继续
            Time.timeScale = 1;
            //特效关闭
            ResultAccounts.instanse.closeBlurEffect();
        });
    }
    /// <summary>
    /// 开启复活界面
    /// </summary>
    public void OpenResurgenceUI()
    {
        resurgenceUI.gameObject.SetActive(true);
        startTime = Time.realtimeSinceStartup;
        timer.text = timeValue.ToString();
        isCounting = true;
    }
    /// <summary>
    /// 关闭复活界面
    /// </summary>
    public void CloseResurgenceUI()
    {
        isCounting = false;
        timeValue = 10;
        resurgenceUI.gameObject.SetActive(false);
        ResultAccounts.instanse.ResurgenceReplay();
    }
    /// <summary>
    /// 无限模式复活
    /// </summary>
    public void Replay()
    {
        SDKManager.Instance.SDK.PaySuccessEvent = null;
        SDKManager.Instance.SDK.PaySuccessEvent += () =>
            {
                PlayerData.Instance.IsResurgence = true;
                PlayerData.Instance.RemainBalls = 3;
                LevelManager.Instance.PlayGame(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel);
            };
        SDKManager.Instance.SDK.DoBuyProduct(ProductType.Rebirth);

    }
    void Update()
        {
            if(isCounting)
            {
                var time = Mathf.Ceil(timeValue-Time.realtimeSinceStartup + startTime);

                if (time >0)
                {
                    timer.text = time.ToString();

                }
                else
                {
                    CloseResurgenceUI();
                }
            }
        }

    private void PlayAnimation()
    {
        ResultAccounts.instanse.showBlurEffect();
        rootUI.DOLocalMoveY(rootUI.localPosition.y - rootUI.GetComponent<RectTransform>().rect.height, 1).SetUpdate(true).SetEase(Ease.InOutQuint);
    }
}
