/*
 * Runs the victory panel: slides it into view, computes the level score, ball bonus and star
 * count, then counts the total score up on screen in stages. Start must run before ShowVictoryUI,
 * because it records the rest and shown positions. Timed steps are chained through
 * delayExecuteMethod: StartSequence, then ShowStars, then SwitchState repeating every
 * showStarDeltaTime until the Finish state. Meanwhile Update moves totalScore toward targetScore
 * while showStars is set. ResultAccounts.AnimationLock is held while the panel slides.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class VictoryUI : MonoBehaviour, IVictoryUI
{
    /// <summary>
    /// Sets the count-up speed in Update: a larger value makes each frame add a smaller share of
    /// addScore.
    /// </summary>
    [SerializeField] private float switchStateTime = 0.3f;
    [SerializeField] private Transform rootUI;
    [SerializeField] private Text TotalScoreText;
    [SerializeField] private Text CurLevelText;
    [SerializeField] private Text LevelScoreText;
    [SerializeField] private Text RemainBallText;
    [SerializeField] private Image[] stars;

    private float timeScaleValue;
    /// <summary>
    /// Gap in seconds between one SwitchState step and the next.
    /// </summary>
    private float showStarDeltaTime = 0.2f;
    public float statsDelay = 0.45f;
    /// <summary>
    /// Moves forward one enum value per SwitchState call and stays at Finish once it is reached.
    /// </summary>
    private AnimationSelectState animationSelectState;
    private int totalScore;
    private int levelScore;
    private int activeStars;

    private int ballsBonus;
    private int totalStars;
    private Vector3 startMenuPos, endMenuPos;

    private bool showStars;
    public int LevelStars;

    /// <summary>
    /// addScore is the amount Update spreads over frames, targetScore the running total the
    /// count-up stops at, and currentScore the current stage's own share.
    /// </summary>
    private int addScore, targetScore, currentScore;

    private void Start()
    {
        startMenuPos = rootUI.localPosition;
        // The shown position is one panel height below the rest position, so a 600-high panel
        // resting at y 300 ends at y -300.
        endMenuPos = new Vector3(rootUI.localPosition.x, rootUI.localPosition.y - rootUI.GetComponent<RectTransform>().rect.height, rootUI.localPosition.z);
    }

    private void Update()
    {
        if (showStars)
        {
            // This step runs per frame and ignores time. With switchStateTime 0.3 the factor is
            // 0.0333, so an addScore of 1000 adds 33 each frame and takes about 30 frames; at
            // least 1 is added, so a small score still counts up.
            totalScore += Mathf.Max(1, (int)(addScore * (0.01f/ switchStateTime)));
            // Before Finish, reaching the target only holds the count there until SwitchState
            // raises targetScore again.
            if (totalScore >= targetScore)
            {
                totalScore = targetScore;
                if (animationSelectState == AnimationSelectState.Finish)
                {
                    showStars = false;
                }
            }
            // A negative total is displayed as 0.
            TotalScoreText.text = Mathf.Ceil(Mathf.Max(totalScore, 0.0f)).ToString();
        }
    }

    ///<summary>
    /// 显示胜利界面UI
    ///</summary>
    public void ShowVictoryUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        rootUI.gameObject.SetActive(true);
        ResultAccounts.instanse.isGameOver = true;
        // Shown as stage-level, so stage 2 level 5 gives "2-5".
        string LevelIndex = PlayerData.Instance.CurrentSelectedStage.ToString() + "-" + PlayerData.Instance.CurrentSelectedLevel.ToString();
        CurLevelText.text = LevelIndex;
        // SetUpdate(true) lets the slide run even at time scale zero; the lock is released only
        // when the one-second slide completes.
        rootUI.DOLocalMove(endMenuPos, 1.0f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() => ResultAccounts.instanse.AnimationLock = false);
        // RecalcScore runs first so that levelScore and ballsBonus are set before SwitchState
        // reads them.
        RecalcScore();
        // The first state step fires 0.3 plus statsDelay seconds later, which is 0.75 seconds with
        // the defaults.
        delayExecuteMethod(0.3f, StartSequence);
        showStars = true;
    }

    ///<summary>
    /// 隐藏胜利界面UI
    ///</summary>
    public void HideVictoryUI()
    {
        ResultAccounts.instanse.AnimationLock = true;
        // A zero-length tween snaps the panel back at once.
        rootUI.DOLocalMove(startMenuPos, 0).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(() => ResultAccounts.instanse.AnimationLock = false);
    }

    private void ShowStars()
    {
        SwitchState();
    }

    private void UpdateStars()
    {
        if (activeStars < totalStars)
        {
            activeStars++;
        }
    }

    /// <summary>
    /// Trace without a game status: LevelScore sets currentScore and addScore to 2000 and
    /// targetScore to 2000. RemainBalls, with ballsBonus 3000, sets addScore to 2000 minus
    /// totalScore plus 3000, so the count also covers any of the first stage not yet shown, and
    /// targetScore becomes 5000. Finish adds 0 and stops rescheduling.
    /// </summary>
    private void SwitchState()
    {
        if (animationSelectState != AnimationSelectState.Finish)
        {
            animationSelectState++;
        }
        switch (animationSelectState)
        {
            case AnimationSelectState.LevelScore:
                if (GameStatusSingleplayer.instance)
                {
                    currentScore = levelScore;
                }
                else
                {
                    currentScore = 2000;
                }
                LevelScoreText.text = currentScore.ToString();
                LevelScoreText.GetComponent<Transform>().parent.gameObject.SetActive(true);
                addScore = currentScore;
                delayExecuteMethod(showStarDeltaTime, () => UpdateStars());
                break;
            case AnimationSelectState.RemainBalls:
                RemainBallText.text = ballsBonus.ToString();
                RemainBallText.GetComponent<Transform>().parent.gameObject.SetActive(true);
                currentScore = ballsBonus;
                addScore = targetScore - totalScore + currentScore;
                break;
            case AnimationSelectState.Finish:
                currentScore = 0;
                break;
        }
        addScore = Mathf.Abs(addScore);
        targetScore += currentScore;
        // The saved level score is rewritten at every step, so it ends as the final targetScore.
        PlayerData.Instance.SetCurrentStageLevelScores(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel, targetScore);
        if (animationSelectState != AnimationSelectState.Finish)
        {
            showStars = true;
            delayExecuteMethod(showStarDeltaTime, SwitchState);
        }
    }

    private void StartSequence()
    {
        delayExecuteMethod(statsDelay, ShowStars);
    }

    /// <summary>
    /// Tweens the object to its own position, so nothing moves; the tween is only an unscaled timer
    /// whose completion calls action.
    /// </summary>
    private void delayExecuteMethod(float delayTime, Action action ) 
    {
        Tween t = transform.DOLocalMove(transform.localPosition, delayTime).SetUpdate(true).OnComplete(()=> { action(); });
    }

    public void RecalcScore()
    {
        totalScore = 0;
        levelScore = 0;
        activeStars = 0;
        // bonuses
        ballsBonus = 0;
        totalStars = 0;

        if (GameStatusSingleplayer.instance)
        {
            levelScore = GameStatusSingleplayer.instance.LevelScore;
        }
        else
        {
            levelScore = 1000;
        }

        // Score
        int score = levelScore;
        // Score text with five or more digits is shrunk, so 10000 shows at 0.85 scale.
        if (levelScore > 9999)
        {
            LevelScoreText.GetComponent<Transform>().localScale = Vector3.one * 0.85f;
        }
        else if ( levelScore < -9999)
        {
            LevelScoreText.GetComponent<Transform>().localScale = Vector3.one * 0.8f;
        }

        // Extra Balls
        if (GameStatusSingleplayer.instance)
        {
            // Each remaining ball is worth 1000, so 3 balls add 3000.
            ballsBonus = GameStatusSingleplayer.instance.RemanentBalls * 1000;
        }
        else
        {
            ballsBonus = 3000;
        }

        score += ballsBonus;

        // calc stars
        if (LevelConfig.Instance)
        {
            // Stars come from level score plus ball bonus; setting star also saves them and
            // switches the star images.
            totalStars = LevelConfig.Instance.CheckStars(score);
            star = totalStars;    //星数。
        }
        else
        {
            // Without a LevelConfig the count is fixed at 4, and the saved stars and images are
            // left unchanged.
            totalStars = 4;
        }

        LevelStars = totalStars;
    }

    ///<summary>
    /// 设置星星数量
    ///</summary>
    public int star
    {
        set
        {
            PlayerData.Instance.SetCurrentStageAndLevelStars(PlayerData.Instance.CurrentSelectedStage, PlayerData.Instance.CurrentSelectedLevel, value);
            // Only the first three star images are switched; a value of 2 shows stars 0 and 1 and
            // hides star 2.
            for (int i = 0; i < 3; i++)
            {
                if (i >= value)      //如果i大于传入进来的数值，则关闭渲染。
                {
                    stars[i].gameObject.SetActive(false);
                } else              //如果i小于传入进来的数值，则激活。
                {
                    stars[i].gameObject.SetActive(true);
                }
            }
        }
    }

    public int GetStars()
    {
        return LevelStars;
    }
}
