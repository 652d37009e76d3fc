/*
 * A lazily created singleton that loads level and menu scenes and moves the saved unlock progress
 * forward after a level result. RefreshUnlockedPragress reads the Game, ResultAccounts, PlayerData
 * and StageConfig singletons at call time, and it changes only PlayerData's UnlockStage and
 * UnlockLevel.
 */
using UnityEngine;

public class LevelManager
{
    private static LevelManager instance = null;
    private static readonly object lockObj = new object();
    public static LevelManager Instance
    {
        get
        {
            // Double-checked lock: the outer check skips the lock once the instance exists, and
            // the inner check stops two threads that both saw null from creating two instances.
            if (instance == null)
            {
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new LevelManager();
                    }
                }
            }
            return instance;
        }
    }

    public void PlayGame(int stage,int level)
    {
        // For example, stage 1 and level 1 build level1-1, the scene name that FingerGuide checks
        // for.
        string levelName = "level" + stage + "-" + level;
        Application.LoadLevel(levelName);
    }

    public void EnterMainUI()
    {
        Application.LoadLevelAsync("MainUI");
    }

    /// <summary>
    /// 刷新解锁进度
    /// 关卡进度的刷新有几个前提：
    /// 1、只在非无尽模式下进行关卡解锁信息的更新，因为只有非无尽模式下才涉及进度解锁状态的信息的存储和设置
    /// 2、只在玩家有星星奖励传入ResultAccounts了才进行，否则玩家肯定是未完成
    ///    还有是只有玩家第一次闯关进入该关卡，才进行解锁进度的刷新，否则的话玩家如果不是第一次进入关卡后，就会
    ///    出现进度跳过的问题
    /// 3、玩家结算解锁了新的关卡之后，如果该关卡下还有其他关卡未解锁，并且该关卡所属的章节数是小于BOSS关章节数，那么才需要解
    ///    锁新的章节
    /// </summary>
    public void RefreshUnlockedPragress()
    {
        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            return;
        }

        //获取星星奖励传到了ResultAccounts或者 不是第一次进入关卡
        if (ResultAccounts.instanse.GetStars() == 0 &&
            PlayerData.Instance.CurrentSelectedStage == PlayerData.Instance.UnlockStage &&
            PlayerData.Instance.CurrentSelectedLevel == PlayerData.Instance.UnlockLevel) 
        {

            // Zero stars on the newest unlocked level means it was not cleared, so nothing
            // unlocks; a replay of an older level with zero stars still falls through.
            return;
        }

        Debug.LogError("UnlockLevel = " + PlayerData.Instance.UnlockLevel);
        Debug.LogError("UnlockStage = " + PlayerData.Instance.UnlockStage);

        //如果是玩家闯关进入某一关，并且是该章节的最后一关关卡，那么需要判断玩家是否有足够的星星解锁下一章节
        if (PlayerData.Instance.CurrentSelectedStage == PlayerData.Instance.UnlockStage && PlayerData.Instance.UnlockLevel == 20)
        {
            //玩家的下一章节如果不是最后一关BOSS关并且玩家的星星数足够解锁下一章节
            if (PlayerData.Instance.UnlockStage < 3 && PlayerData.Instance.GetCurrentStageTotalStars(PlayerData.Instance.CurrentSelectedStage) >= StageConfig.Instance.PassStarsArray[PlayerData.Instance.UnlockStage])
            {
                Debug.LogError("UnlockStage = " + PlayerData.Instance.UnlockStage);
                // Only stages below 3 advance, and they need the stage's star total to reach
                // PassStarsArray at the current unlock stage. This runs before the level increment
                // below; once the stage has moved on, the stage match there fails, so UnlockLevel
                // stays at 1.
                PlayerData.Instance.UnlockStage = PlayerData.Instance.CurrentSelectedStage + 1;
                PlayerData.Instance.UnlockLevel = 1;
            }
            else
            {
                //玩家的星星数不足以解锁下一章节
                Debug.LogError(PlayerData.Instance.GetCurrentStageTotalStars(PlayerData.Instance.CurrentSelectedStage)
                               + "|" + StageConfig.Instance.PassStarsArray[PlayerData.Instance.CurrentSelectedStage]);
            }
        }

        //玩家玩的关卡小于章节最后一关，并且玩家玩的章节为解锁的章节，同时玩家玩的关卡为最新解锁的章节
        if (PlayerData.Instance.CurrentSelectedLevel < 20 &&
            PlayerData.Instance.CurrentSelectedStage == PlayerData.Instance.UnlockStage &&
            PlayerData.Instance.CurrentSelectedLevel == PlayerData.Instance.UnlockLevel)
        {
            // Example: in stage 1, with level 19 as the newest unlocked level, clearing level 19
            // sets UnlockLevel to 20; level 20 never increments here and is handled only by the
            // stage check above.
            PlayerData.Instance.UnlockLevel++;
        }
    }

}
