/// <summary>
/// Audio type.
/// 音效类型
/// </summary>
public enum AudioType
{
    //奖励 - 胜利
    Win,
    //奖励 - 失败
    Fail,
    //奖励小球
    BonusBall,
    //抛出小球
    ThrowBall,
    //小球撞击红色小球
    BallHit,
    //小球撞击 - 金属架子
    BallHitMetal,
}

public enum AudioPlayType
{
    Default,
    OneShot, //播放单声道
    ClipAtPoint, //在指定坐标播放音效
}

/// <summary>
/// product type.
/// 购买的产品类型
/// </summary>
public enum ProductType
{
    //体验装
    TiYanGift,
    //畅玩装
    ChangWanGift,
    //豪华装
    HaoHuaGift,
    //创关装
    ChuangGuanGift,
    //钻石档
    Diamond10,
    Diamond50,
    Diamond120,
    Diamond200,
    //解锁关卡
    UnlockStage,
    //解锁无尽关卡
    UnlockEndlessStage,

    //道具购买类型
    BonusBall,
    PowerBall,
    BigBall,

    //108补充体力
    FillUpStamina,

    //Tmey Reborn
    Rebirth,
}

/// <summary>
/// 游戏模式
/// </summary>
public enum GameMode
{
    // 普通无尽模式
    Normal,

    //挑战关卡
    Classic,

    //经典无尽模式
    Endless,
}

/// <summary>
/// 发射失败的类型
/// </summary>
public enum ThrowType
{
    // 可正常发射,成功发射
    Normal,

    //倒计时结束
    Timeout,

    // 发射方向朝下
    Down,

    //发射小球停止
    Stop,

    // 发射没成功
    Fail,
}

/// <summary>
/// sdk类型
/// </summary>
public enum  SDKType
{
    //没有使用sdk
    NoSDK = 0,

    //360sdk
    SDK360,

    //小米sdk
    XiaomiSDK,
}

/// <summary>
/// 动态对象的Tag
/// </summary>
public enum DynamicObjectTag
{
    ball,
}

//关内道具的类型
public enum LevelPropType
{
    /// <summary>
    /// The explicit values 0, 5 and 12 are used as is; new members need their own values so they
    /// don't collide with these.
    /// </summary>
    AddBall = 0,
    GravityBall = 5,
    BigBall = 12,
}

/// <summary>
/// 进关商品界面购买物品的类型
/// </summary>
public enum BackpackGoodsType
{
    //体力药水
    StaminaGoodsOne,
    StaminaGoodsTwo,
    StaminaGoodsThree,
    StaminaGoodsFour,
    StaminaGoodsFive,

    //本关道具
    BigBall,
    BonusBall,
    GeminiBall,
    PowerBall,

    /// <summary>
    /// Count of the usable goods above; it must stay after the last real item so it equals that
    /// number of items.
    /// </summary>
    BackpackGoodsTypeCount,

    /// <summary>
    /// Placed after the count so it is not counted as an item.
    /// </summary>
    None
}

enum AnimationSelectState
{
    None,
    LevelScore,
	RemainBalls,
	Finish
}
/// <summary>
/// 钻石类型
/// </summary>
public enum DiamondType
{
    //1钻石
    DiamondTypeOne,
    //两钻石
    DiamondTypeTwo,
    //三钻石
    DiamondTypeThree,
    //四钻石
    DiamondTypeFour
}
/// <summary>
/// 首页面板类型
/// </summary>
public enum UIPanelType
{
    //设置面板
    SettingUI,

    //首页面板
    HomeUI,

    //阶段1
    StageOne,

    //阶段2
    StageTwo,

    //阶段3
    StageThree,

    //阶段1关卡
    StageOneLevels,

    //阶段2关卡
    StageTwoLevels,

    //阶段3关卡
    StageThreeLevels,
}
/// <summary>
/// 礼包的类型
/// </summary>
public enum GiftType
{
    None,
    GiftOne,
    GiftTwo,
    GiftThree

}
/// <summary>
/// 限时礼包类型(+限时打折礼包)
/// </summary>
public enum HGiftType
{
    HGiftOne,
    HGiftTwo,
    HGiftThree,
    HDiamond,
}

/// <summary>
/// UI提示类型: 直购区 & 关卡提示框
/// </summary>
public enum UIInformType{

    DiscountGiftBag,

    GiftBagOne,

    GiftBagTwo,

    GiftBagThree,

    UnLockLevel,

    //阶段1
    UnLockEndless1,

    //阶段2
    UnLockEndless2,

    //阶段3
    UnLockEndless3,

    //钻石相关
    DiamondTypeOne = 10,//10钻石
    /// <summary>
    /// These values equal the diamond amounts, so casting to int gives the amount, such as 50 for
    /// DiamondTypeTwo.
    /// </summary>
    DiamondTypeTwo = 50,//50钻石
    DiamondTypeThree = 120,//120钻石
    DiamondTypeFour = 200,//200钻石
}
