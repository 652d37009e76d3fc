/*
 * Keeps the player's saved progress, currencies, settings and backpack counts in Unity's
 * PlayerPrefs behind one lazily created shared instance. Most numeric properties re-read
 * PlayerPrefs in their getter and refresh a private field, and their setters compare against that
 * field, then write and save only on change. The Add and Subtract helpers go through those
 * properties, so clamping, saving and UI refreshes happen in one place. Per-stage stars and scores
 * use composed keys and keep only the best value. Selection, multiplier and revive state live only
 * in memory and start empty on each run.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

//智能UI脚本工具生成：请不要在“//智能生成：Begin”与“//智能生成：End”之间编写代码！！

public class PlayerData
{
    /// <summary>
    /// Created on the first read of Instance and shared by every caller afterwards.
    /// </summary>
    private static PlayerData instance; // 自身引用
    /// <summary>
    /// Plain in-memory flag; it is never written to PlayerPrefs, so it resets to false on each run.
    /// </summary>
    public bool IsResurgence;
    //智能生成：Begin属性区域 不要删除此行以及之后的内容
    /// <summary>
    /// 体力最大上限
    /// </summary>
    public int StaminaUpLimit = 50;
    /// <summary>
    /// Cache for UserName; it stays null until the first read or write.
    /// </summary>
    private string userName = null;//用户名
    /// <summary>
    /// Private backing fields act as caches. Each getter overwrites its field from PlayerPrefs, and
    /// each setter compares the new value against the field to decide whether to save.
    /// </summary>
    private int stamina = 0;
    private int diamond = 0;
    private int gold = 0;
    private int bagStamina = 0;
    private int bagStaminaOrder = 0;
    private int bagAddBall = 0;
    private int bagAddBallOrder = 0;
    private int unlockStage = 0;
    private int unlockLevel = 0;
    /// <summary>
    /// Key prefixes for per-stage records; stage and level numbers are appended directly after
    /// them.
    /// </summary>
    private string currentStageAndLevelName = "StarsForStageLevel";
    private string currentStageTotalScores = "TotalScoresForCurrentStage";
    private string currentStageHighestRecord = "CurrentStageHighestRecord";
    /// <summary>
    /// One slot per endless index 0 to 2; GetEndlessUnLock and SetEndlessUnlock throw for any index
    /// outside that range.
    /// </summary>
    private List<int> endlessUnLock = new List<int>() { 0, 0, 0 };

    // 私有化构造函数
    private PlayerData() { }
    // 定义一个静态锁对象
    private static readonly System.Object lockObj = new System.Object();

    #region  获取自身对象实例
    /// <summary>
    /// 获取自身对象实例
    /// </summary>
    public static PlayerData Instance
    {
        get
        {
            // The first check skips locking once the instance exists; the second check inside the
            // lock stops two threads that both saw null from each creating an instance.
            if (null == instance)
            {
                lock (lockObj) // 防止多个线程争抢资源
                {
                    if (null == instance)
                    {
                        instance = new PlayerData();
                    }
                }
            }
            return instance;
        }
    }
    #endregion

    /// <summary>
    /// 用户名
    /// </summary>
    public string UserName
    {
        get
        {
            // PlayerPrefs is read again only while the cache is null or empty; a missing key
            // yields an empty string, so the read repeats until a name is set.
            if (string.IsNullOrEmpty(userName))
            {
                userName = PlayerPrefs.GetString("UserName");
            }
            return userName;
        }
        set
        {
            // The cache is updated before the write, and the explicit Save flushes the name to
            // disk straight away.
            userName=value;
            PlayerPrefs.SetString("UserName", userName);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 是否注册过
    /// </summary>
    public bool IsRegisterUser
    {
        get
        {
            // A missing key reads as 0, so a new install counts as not registered. The setter
            // stores 1 or 0 and does not call PlayerPrefs.Save.
            return (PlayerPrefs.GetInt("IsRegisterUser", 0) == 1) ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("IsRegisterUser",(value)?1:0);
        }
    }

    public bool IsTiYanGiftBagBuy {
        get {
            // Same 1/0 encoding as IsRegisterUser, defaulting to false and without an explicit
            // Save.
            return (PlayerPrefs.GetInt("IsTiYanGiftBagBuy", 0) == 1) ? true : false;
        }
        set {
            PlayerPrefs.SetInt("IsTiYanGiftBagBuy", (value) ? 1 : 0);
        }
    }

    public bool IsAccessGameFirst
    {
        get
        {
            // The default is 1, so this reads true until something sets it to false.
            int isFirst = PlayerPrefs.GetInt("IsAccessGameFirst", 1);
            return (isFirst == 1) ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("IsAccessGameFirst",(value)?1:0);
        }
    }

    /// <summary>
    /// 体力
    /// </summary>
    public int Stamina
    {
        get
        {
            // Reading refreshes the cached field, which the setter later compares against.
            stamina = PlayerPrefs.GetInt("Stamina", 0);
            return stamina;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (stamina != value)
            {
                // Values at or above StaminaUpLimit are clamped and also record the current time
                // under "startTime". For example, with the limit at 50 and stamina at 45,
                // AddStamina(10) stores 50 and writes the time.
                if (value >= StaminaUpLimit) { 
                    stamina = StaminaUpLimit; //如果要设置的体力值比体力最高值大或等于
                    PlayerPrefs.SetString("startTime", System.DateTime.Now.ToString());
                }
                else
                {
                    stamina = value;
                }
                // This is reached only when the value differs from the cached field; a value that
                // equals the cache is neither stored nor saved.
                PlayerPrefs.SetInt("Stamina", stamina);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 加体力
    /// </summary>
    public void AddStamina(int staminia)
    {
        // The read refreshes the cache first, so the setter compares against the stored value
        // rather than a stale one.
        Stamina = Stamina + staminia;
    }

    /// <summary>
    /// 减体力
    /// </summary>
    public bool SubtractStamina(int staminia)
    {
        // If the amount is more than the stored stamina, nothing changes and false tells the
        // caller the spend failed. An equal amount is allowed and leaves 0.
        if (staminia > Stamina)
        {
            return false;
        }
        else
        {
            Stamina = Stamina - staminia;
            return true;
        }
    }

    /// <summary>
    /// 钻石
    /// </summary>
    public int Diamond
    {
        get
        {
            diamond = PlayerPrefs.GetInt("Diamond", 0);
            return diamond;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (diamond != value)
            {
                diamond = value;
                PlayerPrefs.SetInt("Diamond", diamond);
                PlayerPrefs.Save();
                // After saving, the diamond label is updated, and the shop refreshes its count
                // when both the UI manager and the shop instance test true. Either step is skipped
                // when its object is absent, so setting diamonds works even without that UI.
                if (UIManager.Instance) {
                    UIManager.Instance.DiamondText.text = value.ToString();
                }
                if (UIManager.Instance && UIManager.Instance.ShopManagerInstance)
                {
                    UIManager.Instance.ShopManagerInstance.RefreshDiamondCount();
                }
            }
        }
    }

    /// <summary>
    /// 加钻石
    /// </summary>
    public void AddDiamond(int diamond)
    {
        Diamond = Diamond + diamond;
    }

    /// <summary>
    /// 减钻石
    /// </summary>
    public bool SubtractDiamond(int diamond)
    {
        // This works like SubtractStamina: false with no change when the balance is short. An
        // exact balance brings it to 0 and triggers the UI refresh in the Diamond setter.
        if (diamond > Diamond)
        {
            return false;
        }
        else
        {
            Diamond = Diamond - diamond;
            return true;
        }
    }

    /// <summary>
    /// 金币
    /// </summary>
    public int Gold
    {
        get
        {
            gold = PlayerPrefs.GetInt("Gold", 0);
            return gold;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (gold != value)
            {
                // Gold has no clamp or UI side effect; it is saved only when the value changes.
                gold = value;
                PlayerPrefs.SetInt("Gold", gold);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 加金币
    /// </summary>
    public void AddGold(int gold)
    {
        Gold = Gold + gold;
    }

    /// <summary>
    /// 减金币
    /// </summary>
    public bool SubtractGold(int gold)
    {
        // Returns false and leaves the stored gold unchanged when the request exceeds the balance.
        if (gold > Gold)
        {
            return false;
        }
        else
        {
            Gold = Gold - gold;
            return true;
        }
    }

    /// <summary>
    /// 体力包可赠送体力数
    /// </summary>
    public int BagStamina
    {
        get
        {
            bagStamina = PlayerPrefs.GetInt("BagStamina", 0);
            return bagStamina;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (bagStamina != value)
            {
                bagStamina = value;
                PlayerPrefs.SetInt("BagStamina", bagStamina);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 增加体力包可赠送体力数
    /// </summary>
    public void BagAddStamina(int bagStamina)
    {
        // The parameter shadows the field of the same name, and the call reads and writes through
        // the BagStamina property.
        BagStamina = BagStamina + bagStamina;
    }

    /// <summary>
    /// 减少体力包可赠送体力数
    /// </summary>
    public bool BagSubtractStamina(int bagStamina)
    {
        // Refuses and returns false when the request is more than the pack holds.
        if (bagStamina > BagStamina)
        {
            return false;
        }
        else
        {
            BagStamina = BagStamina - bagStamina;
            return true;
        }
    }

    /// <summary>
    /// 体力包赠送体力购买数
    /// </summary>
    public int BagStaminaOrder
    {
        // The getter is private, so code outside this class can only write this count.
        private get
        {
            bagStaminaOrder = PlayerPrefs.GetInt("BagStaminaOrder", 0);
            return bagStaminaOrder;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (bagStaminaOrder != value)
            {
                bagStaminaOrder = value;
                PlayerPrefs.SetInt("BagStaminaOrder", bagStaminaOrder);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 额外赠送小球数
    /// </summary>
    public int BagAddBall
    {
        get
        {
            bagAddBall = PlayerPrefs.GetInt("BagAddBall", 0);
            return bagAddBall;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (bagAddBall != value)
            {
                bagAddBall = value;
                PlayerPrefs.SetInt("BagAddBall", bagAddBall);
                PlayerPrefs.Save();
            }
        }
    }

    /// <summary>
    /// 礼包赠送小球购买数
    /// </summary>
    public int BagAddBallOrder
    {
        // The getter is private here too, so the purchase count can only be set from outside.
        private get
        {
            bagAddBallOrder = PlayerPrefs.GetInt("BagAddBallOrder", 0);
            return bagAddBallOrder;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (bagAddBallOrder != value)
            {
                bagAddBallOrder = value;
                PlayerPrefs.SetInt("BagAddBallOrder", bagAddBallOrder);
                PlayerPrefs.Save();
            }
        }
    }
    /// <summary>
    /// 增加体力包可赠送小球数
    /// </summary>
    public void BagAddBalls(int ball)
    {
        // The read refreshes the cache before the setter compares, so a real change is always
        // saved.
        BagAddBall = BagAddBall + ball;
    }

    /// <summary>
    /// 减少体力包可赠送小球数
    /// </summary>
    public bool BagSubtractBall(int ball)
    {
        // Returns false without change when more balls are requested than are stored.
        if (ball > BagAddBall)
        {
            return false;
        }
        else
        {
            BagAddBall = BagAddBall - ball;
            return true;
        }
    }


    /// <summary>
    /// 解锁到第几Stage
    /// </summary>
    public int UnlockStage
    {
        get
        {
            // Defaults to 0 until progress has been saved.
            unlockStage = PlayerPrefs.GetInt("UnlockStage", 0);
            return unlockStage;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (unlockStage != value)
            {
                unlockStage = value;
                PlayerPrefs.SetInt("UnlockStage", unlockStage);
                PlayerPrefs.Save();

            }
        }
    }

    /// <summary>
    /// 解锁到第几Level
    /// </summary>
    public int UnlockLevel
    {
        get
        {
            // Stored separately from UnlockStage; nothing here keeps the two in step.
            unlockLevel = PlayerPrefs.GetInt("UnlockLevel", 0);
            return unlockLevel;
        }
        set
        {
            // 存储值与（获取值并赋值后）的值不等的时候,才存储新的值到公共属性上来
            if (unlockLevel != value)
            {
                unlockLevel = value;
                PlayerPrefs.SetInt("UnlockLevel", unlockLevel);
                PlayerPrefs.Save();

            }
        }
    }
    /// <summary>
    /// 获取 endless是否已解锁的
    /// </summary>
    public bool GetUnlockEndlessStage(int idx)
    {
        // The flag string has one three-character block per index, such as "1F-", so the letter
        // for idx sits at (idx-1)*3+1. For idx 2, the default string gives position 4, which is
        // 'F', so the result is false. Only 1 to 3 fall inside the default string.
        string unlockEndlessStage = PlayerPrefs.GetString("UnlockEndlessStage", "1F-2F-3F");

        return unlockEndlessStage.Substring((idx - 1) * 3 + 1, 1) == "T" ? true : false;
    }

    /// <summary>
    /// 设置endless已解锁的
    /// </summary>
    public void SetUnlockEndlessStage(int idx)
    {
        string unlockEndlessStage = PlayerPrefs.GetString("UnlockEndlessStage", "1F-2F-3F");
        // The two characters at (idx-1)*3 hold the index digit and its flag; for idx 2 this is
        // "2F", which becomes "2T". The result is logged through Debug.LogError and written
        // without an explicit Save.
        string preStr = unlockEndlessStage.Substring((idx - 1) * 3, 2);
        unlockEndlessStage = unlockEndlessStage.Replace(preStr, idx + "T");
        Debug.LogError(unlockEndlessStage);
        PlayerPrefs.SetString("UnlockEndlessStage", unlockEndlessStage);
    }

    /// <summary>
    /// 当前选中的关卡
    /// </summary>
    public int CurrentSelectedStage { set; get; }
    /// <summary>
    /// 当前选中的Level
    /// </summary>
    public int CurrentSelectedLevel { set; get; }

    /// <summary>
    /// 设置当前Stage的Level的关卡星星数
    /// </summary>
    public void SetCurrentStageAndLevelStars(int currentStage, int currentLevel, int stars)
    {
        // The key joins the prefix, the stage and the level; for example, stage 2, level 5 gives
        // "StarsForStageLevel25".
        string saveKey = string.Format(currentStageAndLevelName + "{0}{1}", currentStage, currentLevel);
        // A missing key reads as 0, so only a higher star count is stored. A worse replay never
        // lowers the record.
        if (PlayerPrefs.GetInt(saveKey) < stars)
        {
            PlayerPrefs.SetInt(saveKey, stars);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获取当前Stage的Level的关卡星星数
    /// </summary>
    public int GetCurrentStageAndLevelStars(int currentStage, int currentLevel)
    {
        string saveKey = string.Format(currentStageAndLevelName + "{0}{1}", currentStage, currentLevel);
        // Returns 0 for a stage and level with no saved stars.
        return PlayerPrefs.GetInt(saveKey, 0);
    }

    /// <summary>
    /// 获取到当前Stage为止所有Level的星星总数
    /// </summary>
    public int GetCurrentStageTotalStars(int currentStage)
    {
        int starsCount = 0;
        // Adds stars for levels 1 to 20 in every stage from 1 to currentStage. For example,
        // currentStage 2 sums 40 keys, and currentStage 0 or less returns 0.
        for (int i = 0; i < 20; i++)
        {
            for (int j = 1; j <= currentStage; j++)
            {
                int stars = Instance.GetCurrentStageAndLevelStars(j, i + 1);
                starsCount += stars;
            }
        }

        return starsCount;
    }

    /// <summary>
    /// 设置当前Stage的Level最高分数
    /// </summary>
    public void SetCurrentStageLevelScores(int currentStage, int currentLevel, int currentLevelScore)
    {
        string saveKey = string.Format(currentStageTotalScores + "{0}{1}", currentStage, currentLevel);
        // Keeps only the best score for the level; an equal or lower score leaves the saved one as
        // it is.
        if (PlayerPrefs.GetInt(saveKey) < currentLevelScore)
        {
            PlayerPrefs.SetInt(saveKey, currentLevelScore);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获取当前Stage的Level的分数
    /// </summary>
    public int GetCurrentStageLevelScore(int currentStage, int currentLevel)
    {
        string saveKey = string.Format(currentStageTotalScores + "{0}{1}", currentStage, currentLevel);
        return PlayerPrefs.GetInt(saveKey, 0);
    }

    /// <summary>
    /// 设置当前Stage最高记录分数
    /// </summary>
    public void SetCurrentStageHighestRecord(int currentStage, int newScore)
    {
        // The key uses the stage number only. As with stars and level scores, only a strictly
        // higher score replaces it.
        string saveKey = string.Format(currentStageHighestRecord + "{0}", currentStage);
        if (PlayerPrefs.GetInt(saveKey) < newScore)
        {
            PlayerPrefs.SetInt(saveKey, newScore);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// 获取当前Stage最高记录分数
    /// </summary>
    public int GetCurrentStageHighestRecord(int currentStage)
    {
        string saveKey = string.Format(currentStageHighestRecord + "{0}", currentStage);
        // Calls GetInt without a default, so an unset stage reads as 0.
        return PlayerPrefs.GetInt(saveKey);
    }


    public int GetEndlessUnLock(int idx)
    {
        // Re-reads the saved value into the slot for idx on every call; a missing key gives 0.
        endlessUnLock[idx]=PlayerPrefs.GetInt("endlessUnLock"+idx,0);
        return endlessUnLock[idx];
    }

    public void SetEndlessUnlock(int idx, int value)
    {
        // Updates the in-memory slot and the stored key, then saves at once.
        endlessUnLock[idx] = value;
        PlayerPrefs.SetInt("endlessUnLock" + idx,value);
        PlayerPrefs.Save();
    }

	/// <summary>
    /// 无尽分数倍数
    /// </summary>
	public int EndlessMultiplier {get;set;}
    /// <summary>
    /// 无尽分数倍数剩余球数
    /// </summary>
	public int RemainBalls{ get; set;}

    /// <summary>
    /// 音频是否关闭
    /// </summary>
    public bool IsMute
    {
        get
        {
            // The stored value is inverted: 0 means muted. The default of 1 means sound is on for
            // a new install, and the setter does not call Save.
            return (PlayerPrefs.GetInt("IsMute", 1) == 0)?true:false;
        }
        set
        {
            PlayerPrefs.SetInt("IsMute", (value) ? 0:(1));
        }
    }

    /// <summary>
    /// 是否关闭背景音频
    /// </summary>
    public bool IsCancelBGAudio
    {
        get
        {
            // Uses the same inverted 0/1 storage as IsMute, so background audio is on by default.
            return (PlayerPrefs.GetInt("IsCancelBGAudio", 1) == 0) ? true : false;
        }
        set
        {
            PlayerPrefs.SetInt("IsCancelBGAudio", (value) ? 0 : (1));
        }
    }

    /// <summary>
    /// 背包添加物品
    /// </summary>
    public void AddBackpackGoods(BackpackGoodsType type,int goodsCount = 1)
    {
        // Reads the current count and writes the sum. A negative goodsCount lowers the count,
        // since nothing here checks the sign.
        int count = GetBackpackGoodsTypeCount(type);
        SetBackpackGoodsTypeCount(type, count + goodsCount);
    }

    /// <summary>
    /// 背包使用物品
    /// </summary>
    public void UseBackpackGoods(BackpackGoodsType type, int goodsCount)
	{
		// Logs every call at error level, including calls that the check below rejects.
		Debug.LogError ("Type:"+type+"<--Count-->"+goodsCount);
		int count = GetBackpackGoodsTypeCount(type);
        // Nothing happens when the backpack holds fewer items than requested or when goodsCount is
        // zero or negative.
        if (count >= goodsCount && goodsCount > 0)
        {
            // The count is lowered before the item's effect is applied. Stamina items add their
            // fixed amount for each item used: two StaminaGoodsTwo used together give 10, and the
            // total stays clamped by the stamina cap.
            SetBackpackGoodsTypeCount(type, count - goodsCount);         
            // Only the stamina item types apply an effect here; each case scales its fixed amount
            // by goodsCount and passes it to AddStamina.
            switch (type)
            {
                case BackpackGoodsType.StaminaGoodsOne:
				    AddStamina(1 * goodsCount);
                    break;
                case BackpackGoodsType.StaminaGoodsTwo:
				    AddStamina(5 * goodsCount);
                    break;
                case BackpackGoodsType.StaminaGoodsThree:
				    AddStamina(10 * goodsCount);
                    break;
                case BackpackGoodsType.StaminaGoodsFour:
				    AddStamina(20 * goodsCount);
                    break;
                case BackpackGoodsType.StaminaGoodsFive:
				    AddStamina(30 * goodsCount);
                    break; 
                // These types, along with None, the count marker and any unknown value, only lose
                // their backpack count in this method.
                case BackpackGoodsType.BigBall:
                    break;
                case BackpackGoodsType.BonusBall:
                    break;
                case BackpackGoodsType.GeminiBall:
                    break;
                case BackpackGoodsType.PowerBall:
                    break;
                case BackpackGoodsType.BackpackGoodsTypeCount:
                    break;
                case BackpackGoodsType.None:
                    break;
                default:
                    break;
            }
            
        }
    }

    /// <summary>
    /// 获取背包物品某一类型的数量
    /// </summary>
    public int GetBackpackGoodsTypeCount(BackpackGoodsType type)
    {
        // The enum member's name is the PlayerPrefs key, so renaming a member would leave its
        // stored count under the old key.
        return PlayerPrefs.GetInt(type.ToString(), 0);
    }

    /// <summary>
    /// 设置背包物品某一类型的数量
    /// </summary>
    public void SetBackpackGoodsTypeCount(BackpackGoodsType type,int count)
    {
        // Writes without an explicit Save, then asks the backpack UI to redraw when both the
        // manager and the backpack instance test true.
        PlayerPrefs.SetInt(type.ToString(),count);
        if (UIManager.Instance && UIManager.Instance.BackpackManagerInstance)
        {
            UIManager.Instance.BackpackManagerInstance.RefreshBackpack();
        }
    }

    public void CheckIsHaveItem(BackpackGoodsType type)
    {
        // Checks whether any items of this type are stored; both zero and missing keys read as 0.
        if (GetBackpackGoodsTypeCount(type)!=0)
        {
            
        }
    }
    //智能生成：End属性区域 不要删除此行以前的内容！！

}
