/*
 * Runs the shared purchase prompt and forwards short notices to a Tooltip. OpenBuyInformUI sets
 * the text, rebinds the three buttons for the given UIInformType and scales the dialog in. The no
 * and exit buttons only shrink and hide the dialog. The yes button clears PaySuccessEvent,
 * attaches one reward handler for the type and asks the SDK to buy the matching product. Start
 * must initialise the Tooltip colours before any message is shown.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using QFramework;

public class InformUI : MonoBehaviour
{
    [Header("GiftBuy")]
    [SerializeField]
    private GameObject buyPanel;
    [SerializeField]
    private GameObject buyPanelTs;
    [SerializeField]
    private Text contentText;
    [SerializeField]
    private Button yesBtn;
    [SerializeField]
    private Button noBtn;
    [SerializeField]
    private Button exitBtn;
    [SerializeField]
    private Tooltip tooltip;

    /// <summary>
    /// Records the tooltip's starting colour, which every message fade restarts from.
    /// </summary>
    private void Start() {
        tooltip.InitColor();
    }

    /// <summary>
    /// buyPanel is the object switched on and off, while buyPanelTs is the part that scales. The
    /// listeners are rebound on every open because the type changes what yes does.
    /// </summary>
    public void OpenBuyInformUI(UIInformType type, string content) {
        MusicManager.Instance.ButtonClickAudio(1);

        contentText.text = content;
        registerBuyInformUIButtonsEvent(type);
        buyPanel.SetActive(true);
        buyPanelTs.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// Shrinks to zero over 0.2 s and only then deactivates buyPanel, so the next open grows the
    /// dialog back from zero.
    /// </summary>
    public void CloseBuyInformUI() {
        buyPanelTs.transform.DOScale(Vector3.zero, 0.2f).OnComplete(closeBuyInformUICallBack);
    }


    /// <summary>
    /// Hides at once without the shrink tween, leaving buyPanelTs at its current scale.
    /// </summary>
    public void BuySuccessCallBack() {
        buyPanel.SetActive(false);
    }

    private void closeBuyInformUICallBack() {
        buyPanel.SetActive(false);
    }
    
    private void registerBuyInformUIButtonsEvent(UIInformType type) {
        // RemoveAllListeners before each AddListener keeps one handler per button. Without it,
        // every open would add another handler and one click would run them all.
        noBtn.onClick.RemoveAllListeners();
        noBtn.onClick.AddListener(() => 
        {
            MusicManager.Instance.ButtonClickAudio(0);
            CloseBuyInformUI();
        });

        exitBtn.onClick.RemoveAllListeners();
        exitBtn.onClick.AddListener(() =>  
        {
            MusicManager.Instance.ButtonClickAudio(0);
            CloseBuyInformUI();
        });

        yesBtn.onClick.RemoveAllListeners();
        yesBtn.onClick.AddListener(() => 
        {
            MusicManager.Instance.ButtonClickAudio(0);
            // Dropping earlier handlers means a success for this purchase cannot also grant a
            // reward set up at an earlier prompt.
            SDKManager.Instance.SDK.PaySuccessEvent = null;
            switch(type) {
                case UIInformType.DiscountGiftBag: {
                    // Rewards run only when the SDK raises PaySuccessEvent, not when DoBuyProduct
                    // returns. The handler is attached first so it is in place before the purchase
                    // starts.
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {        
                        PlayerData.Instance.IsTiYanGiftBagBuy = true;
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 1);
                        PlayerData.Instance.SetUnlockEndlessStage(1);
                        PlayerData.Instance.AddDiamond(100);
                        MainUI.Instance.RefreshUnLockState();
                        UIManager.Instance.DiscountGiftBagBuySuccessCallBack();
                        CloseBuyInformUI();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.TiYanGift);
                    break;
                }
                // The three gift-bag handlers differ only in their contents and product; unlike
                // the unlock handlers, they do not call CloseBuyInformUI here.
                case UIInformType.GiftBagOne: {
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BigBall, 1);
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 5);
                        PlayerData.Instance.AddDiamond(10);
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.ChangWanGift);
                    break;
                }
                case UIInformType.GiftBagTwo: {
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {
                        PlayerData.Instance.AddDiamond(200);
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.PowerBall, 2);
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 5);
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.HaoHuaGift);
                    break;
                }
                case UIInformType.GiftBagThree: {
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 5);
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.PowerBall, 5);
                        PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BigBall, 10);
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.ChuangGuanGift);
                    break;
                }
                case UIInformType.UnLockLevel: {
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {
                        // Moves to the next stage and restarts its levels at 1, then refreshes
                        // both unlock displays before showing the notice.
                        PlayerData.Instance.UnlockStage ++; 
                        PlayerData.Instance.UnlockLevel = 1;
                        MainUI.Instance.RefreshUnLockState();
                        MainUI.Instance.RefreshUnlockLevelState();
                        ShowInformUIMessage("解锁成功", 3);     
                        CloseBuyInformUI();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.UnlockStage);
                    break;
                }
                // The three endless unlocks buy the same product and differ only in the number
                // passed to SetUnlockEndlessStage.
                case UIInformType.UnLockEndless1: {
                    SDKManager.Instance.SDK.PaySuccessEvent += ()=> 
                    {
                        PlayerData.Instance.SetUnlockEndlessStage(1);
                        MainUI.Instance.RefreshUnLockState();
                        ShowInformUIMessage("解锁成功", 3);        
                        CloseBuyInformUI();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.UnlockEndlessStage);
                    break;
                }
                case UIInformType.UnLockEndless2: {
                    SDKManager.Instance.SDK.PaySuccessEvent +=()=> 
                    {
                        PlayerData.Instance.SetUnlockEndlessStage(2);
                        MainUI.Instance.RefreshUnLockState();
                        ShowInformUIMessage("解锁成功", 3); 
                        CloseBuyInformUI();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.UnlockEndlessStage);
                    break;
                }
                case UIInformType.UnLockEndless3: {
                    SDKManager.Instance.SDK.PaySuccessEvent +=()=> 
                    {
                        PlayerData.Instance.SetUnlockEndlessStage(3);
                        MainUI.Instance.RefreshUnLockState();
                        ShowInformUIMessage("解锁成功", 3); 
                        CloseBuyInformUI();
                    };
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.UnlockEndlessStage);      
                    break;
                }
                case UIInformType.DiamondTypeOne: 
                {
                    SDKManager.Instance.SDK.PaySuccessEvent += () =>
                    {
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                        // The diamonds granted are the numeric value of type itself, so
                        // renumbering UIInformType changes the amount. The same holds for the
                        // other three diamond cases.
                        PlayerData.Instance.AddDiamond((int)type);
                    }; 
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.Diamond10);
                    break;
                }
                case UIInformType.DiamondTypeTwo: 
                {
                    SDKManager.Instance.SDK.PaySuccessEvent += () => 
                    {
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                        PlayerData.Instance.AddDiamond((int)type);
                    }; 
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.Diamond50);
                    break;
                }
                case UIInformType.DiamondTypeThree: 
                {
                    SDKManager.Instance.SDK.PaySuccessEvent += () =>
                    {
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                        PlayerData.Instance.AddDiamond((int)type);
                    }; 
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.Diamond120);
                    break;
                }
                case UIInformType.DiamondTypeFour: 
                {
                    SDKManager.Instance.SDK.PaySuccessEvent += () => 
                    {
                        UIManager.Instance.GiftBagBuySeccessCallBack();
                        PlayerData.Instance.AddDiamond((int)type);
                    }; 
                    SDKManager.Instance.SDK.DoBuyProduct(ProductType.Diamond200);
                    break;
                }
                // Any other type buys nothing, and the prompt stays open.
                default: break;
            }
            Debug.LogError("--礼包-->" + (int)type);
        });
    }


    /// <summary>
    /// showTime is in seconds and is how long the message fades before it hides.
    /// </summary>
    public void ShowInformUIMessage(string text, int showTime = 3) {
        tooltip.ShowInformUIMessage(text, showTime);
    }

    public void ShowExitUIMessage(string text) {
        tooltip.ShowExitUIMessage(text);
    }
}
