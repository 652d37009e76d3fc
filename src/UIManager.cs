using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// UI管理脚本
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// 单例
    /// </summary>
    public static UIManager Instance;

    /// <summary>
    /// 商店管理脚本
    /// </summary>
    public ShopManager ShopManagerInstance;

    /// <summary>
    /// 购买等一些确认信息提示脚本
    /// </summary>
    public InformUI InformUIInstance;

    /// <summary>
    /// 关卡选择菜单控制脚本
    /// </summary>
    public LevelSelectManager LevelSelectManagerInstance;
    /// <summary>
    /// 礼包管理
    /// </summary>
    public GiftBagManager GiftBagManagerInstance;
    /// <summary>
    /// 背包管理
    /// </summary>
    public BackpackManager BackpackManagerInstance;

    /// <summary>
    /// 满血界面
    /// </summary>
    public HealthPanel HealthPanelInstance;

    /// <summary>
    /// 钻石的管理
    /// </summary>
    public Text DiamondText;

    #region 主界面菜单控制对象属性
    [SerializeField]
    private GameObject pageIndexGo;
    public IPageIndex PageIndex;
    #endregion

    #region Unity API
    void Awake()
    {
        // Plain assignment, so a later UIManager replaces the earlier one.
        Instance = this;
        PageIndex = pageIndexGo.GetInterface<IPageIndex>();
    }
    void Start()
    {
        //显示钻石的数量
        DiamondText.text = PlayerData.Instance.Diamond.ToString();
        // Started by name, so it can only be stopped by that same string.
        StartCoroutine("CheckEndlessIsUnLock");
    }
    void Update()
    {
        // Progress hotkeys for testing in the editor only; a built game leaves saved progress alone.
#if UNITY_EDITOR
        if (Input.GetKeyDown(KeyCode.H))
        {
            Debug.LogError("HHHHHHHH");
            // Level 20 is not set because the loop stops at 19, so the stage total stays below 60.
            for (int i = 1; i < 20; i++)
            {
                PlayerData.Instance.UnlockLevel = i;
                PlayerData.Instance.SetCurrentStageAndLevelStars(1, i, 3);
            }
        }
        if (Input.GetKeyDown(KeyCode.G))
        {
            for (int i = 1; i < 20; i++)
            {
                // UnlockLevel here goes past 20, to 21 to 39.
                PlayerData.Instance.UnlockLevel = 20 + i;
                PlayerData.Instance.SetCurrentStageAndLevelStars(2, i, 3);
            }
        }
#endif
    }

    IEnumerator CheckEndlessIsUnLock()
    {
        int stage = 1;
        // Checks each unlocked stage in turn, oldest first.
        while (stage <= PlayerData.Instance.UnlockStage)
        {
            int totalStars = 0;
            for (int i = 0; i < 20; i++)
            {
                int stars = PlayerData.Instance.GetCurrentStageAndLevelStars(stage, i + 1);
                totalStars += stars;
            }
            // Fires once per stage: the flag is stored before the wait, so a later check skips it.
            if (totalStars == 60 && PlayerData.Instance.GetEndlessUnLock(stage - 1) == 0)
            {
                InformUIInstance.ShowInformUIMessage("恭喜您！第" + stage + "大关的无尽模式已解锁。", 5);
                PlayerData.Instance.SetEndlessUnlock(stage - 1, 1);
                // Spaces out notices when several stages unlock at once.
                yield return new WaitForSeconds(2f);
            }
            stage++;
        }
    }
    #endregion

    #region 打开购买界面
    /// <summary>
    /// 打开优惠礼包购买界面
    /// </summary>
    public void OpenDiscountGiftBagBuyInformUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        string game = "游戏名称：全金属打击";
        string prop = "道具名称：体验礼包";
        string price = "道具价格：1元";
        System.Text.StringBuilder strInfo = new System.Text.StringBuilder();
        strInfo.Append(game + "\n" + prop + "\n" + price);
        InformUIInstance.OpenBuyInformUI(UIInformType.DiscountGiftBag, strInfo.ToString());
    }
    #endregion

    #region 成功购买回调事件
    /// <summary>
    /// 购买优惠礼包成功后回调
    /// </summary>
    public void DiscountGiftBagBuySuccessCallBack()
    {
        Game.Instance.IsBuyGift = true;//记录购买优惠大礼包成功
        //关闭购买界面预制件
        InformUIInstance.BuySuccessCallBack();
        //关闭优惠码面板
        GiftBagManagerInstance.CloseGiftPanel();
        //关闭资料岛上的按钮入口（这一个按钮会把商店里的按钮和礼包里的按钮同时关闭的）
        MainUI.Instance.GiftBtn.gameObject.SetActive(false);
        InformUIInstance.ShowInformUIMessage("购买成功", 3);
    }

    /// <summary>
    /// 购买礼包成功后的回调函数
    /// </summary>
    public void GiftBagBuySeccessCallBack()
    {
        InformUIInstance.BuySuccessCallBack();
        // Only the XiaomiSDK path shows a success message; other SDKs get none here.
        if (SDKManager.Instance.CurrentSDKType == SDKType.XiaomiSDK)
        {
            InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
    }

    #endregion

    #region 界面菜单控制
    /// <summary>
    /// 打开商店菜单
    /// </summary>
    public void OpenShopUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        ShopManagerInstance.OpenShopGiftPanel();

    }
    /// <summary>
    /// 打开商店道具菜单
    /// </summary>
    public void OpenShopPropUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        ShopManagerInstance.OpenShopPropPanel();
    }
    /// <summary>
    /// 打开商店钻石菜单
    /// </summary>
    public void OpenShopDiamondUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        ShopManagerInstance.OpenShopDiamondPanel();
    }
    /// <summary>
    /// 打开礼包菜单
    /// </summary>
    public void OpenGiftBagUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        GiftBagManagerInstance.OpenGiftPanel();
    }
    /// <summary>
    /// 打开背包
    /// </summary>
    public void OpenBackpackUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        BackpackManagerInstance.OpenBackpackUI();
    }
    /// <summary>
    /// 打开满血界面
    /// </summary>
    public void OpenHealthPanelUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        HealthPanelInstance.OpenHealthPanel();
    }
    #endregion
}
