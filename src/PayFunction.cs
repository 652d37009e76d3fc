/*
 * Handles the in-game prop buttons and the purchase dialog. Each button checks game state and then
 * calls Judgement. Judgement either uses up one owned prop from PlayerData or, when none is owned,
 * opens the dialog with a three-line description and stores the prop in curType. BuyBall reads
 * curType, registers a success callback on the active SDK and requests the matching product. That
 * callback adds the prop or stamina, refreshes the counts and closes the dialog. Opening the
 * dialog stops time and pauses Main; closing resumes them only when neither game-over nor the
 * pause screen is showing.
 */
using DG.Tweening;
using DG.Tweening.Core.Easing;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
public class PayFunction : MonoBehaviour
{

    public Text BigBallCount;           //保存巨型球个数
    public Text PowerBallCount;         //保存加速球个数
    public Text BonusBallCount;         // 保存奖励球个数


    [SerializeField]
    private Tooltip tooltip;//操作提示

    public Text contentText;
    public GameObject buyPanelTs;//弹出界面

    public GameObject Mask;


    /// <summary>
    /// Set by the last Judgement call and read later by BuyBall and SpendMoneySuccess. None means
    /// the stamina refill.
    /// </summary>
    private BackpackGoodsType curType;

    [HideInInspector]
    public bool isBigBall = false;  // 是否处于了巨型球效果中
    [HideInInspector]
    public bool isPowerBall = false;// 是否处于了加速球效果中

    [HideInInspector]
    public int BuyPropTimes = 3;

    [HideInInspector]
    public bool IsAllowBuyProp = true;


    private void Start()
    {
        tooltip.InitColor();
        UpdateBallCount();
    }



    /// <summary>
    /// Bonus-ball button. It shows a message while settlement is pending and returns silently
    /// during game-over or the result animation. It refuses when Main already has 4 or more balls.
    /// Unlike Power and Big, it has no unlock check.
    /// </summary>
    public void Boncus()
    {
        MusicManager.Instance.ButtonClickAudio(1);

        if (GameStatusSingleplayer.instance.OverFlag)
        {
            ShowInformUIMessage("即将结算不能购买道具");
        }
        else
        {
            if (ResultAccounts.instanse.isGameOver == true || ResultAccounts.instanse.AnimationLock == true)
            {
                return;
            }
            else
            {
                if (Main.instance.Balls >= 4)
                {
                    ShowInformUIMessage("提示：最多同时存在4个球");
                    return;
                }
                string contentLine1 = "游戏名称：全金属打击";
                string contentLine2 = "道具名称：奖励球";
                string contentLine3 = "道具价格：3元";
                Judgement(contentLine1, contentLine2, contentLine3, BackpackGoodsType.BonusBall);
            }
        }
    }
    //加速球按钮
    public void Power()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        if (GameStatusSingleplayer.instance.OverFlag)
        {
            ShowInformUIMessage("即将结算不能使用道具");
        }
        else
        {
            if (isBigBall == true)
            {
                ShowInformUIMessage("当前已有巨型球效果");
                return;
            }
            else
            {
                if (ResultAccounts.instanse.isGameOver == true || ResultAccounts.instanse.AnimationLock == true)
                {
                    return;
                }
                else
                {
                    if (isPowerBall == false)
                    {
                        if (PlayerData.Instance.UnlockStage > 1 || (PlayerData.Instance.UnlockStage == 1 && PlayerData.Instance.UnlockLevel >= 5))
                        {
                            string contentLine1 = "游戏名称：全金属打击";
                            string contentLine2 = "道具名称：加速球";
                            string contentLine3 = "道具价格：3元";
                            Judgement(contentLine1, contentLine2, contentLine3, BackpackGoodsType.PowerBall);
                        }
                        else
                        {
                            ShowInformUIMessage("5关解锁");
                        }
                    }
                    else
                    {
                        ShowInformUIMessage("当前已有加速球效果");
                    }
                }
            }

        }
    }

    // 巨型球按钮
    public void Big()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        if (GameStatusSingleplayer.instance.OverFlag)
        {
            ShowInformUIMessage("即将结算不能使用道具");
        }
        else
        {
            if (isPowerBall == true)
            {
                ShowInformUIMessage("当前已有加速球效果");
                return;
            }
            else
            {
                if (ResultAccounts.instanse.isGameOver == true || ResultAccounts.instanse.AnimationLock == true)
                {
                    return;
                }
                else
                {
                    if (isBigBall == false)
                    {
                        if (PlayerData.Instance.UnlockStage > 1 || (PlayerData.Instance.UnlockStage == 1 && PlayerData.Instance.UnlockLevel >= 12))
                        {
                            string contentLine1 = "游戏名称：全金属打击";
                            string contentLine2 = "道具名称：巨型球";
                            string contentLine3 = "道具价格：3元";
                            Judgement(contentLine1, contentLine2, contentLine3, BackpackGoodsType.BigBall);
                        }
                        else
                        {
                            ShowInformUIMessage("12关解锁");
                        }

                    }
                    else
                    {
                        ShowInformUIMessage("当前已有巨型球效果");
                    }
                }
            }
        }

    }
    /// <summary>
    /// Skips every game-state check and passes no type, so Judgement takes the None branch and the
    /// dialog always opens.
    /// </summary>
    public void BuyStaminaQuickly()
    {
        Debug.LogError("显示一键补满体力框");

        string contentLine1 = "游戏名称：全金属打击";
        string contentLine2 = "道具名称：补满体力";
        string contentLine3 = "道具价格：5元";
        Judgement(contentLine1, contentLine2, contentLine3);
    }


    /// <summary>
    /// With None it opens the dialog unconditionally. For a prop it needs IsAllowBuyProp, an
    /// unpaused Main and BuyPropTimes above zero, and a paused Main returns with no message. An
    /// owned prop is used instead of sold: with 2 big balls and BuyPropTimes 3, isBigBall turns
    /// true, the count drops to 1 and BuyPropTimes to 2.
    /// </summary>
    private void Judgement(string line1, string line2, string line3, BackpackGoodsType type = BackpackGoodsType.None)
    {
        if (type == BackpackGoodsType.None)
        {
            curType = type;

            StringBuilder sb = new StringBuilder();
            sb.Append(line1 + "\n" + line2 + "\n" + line3);

            OpenBuyInformUI(curType, sb.ToString());
        }

        else
        {
            if (IsAllowBuyProp == false)
            {
                return;
            }
            if (Main.instance.IsPause == false)
            {
                if (BuyPropTimes > 0)
                {
                    // curType is stored before the count check, so a purchase made from the dialog
                    // targets this prop.
                    curType = type;

                    if (PlayerData.Instance.GetBackpackGoodsTypeCount(curType) != 0)
                    {
                        BuyPropTimes--;
                        switch (type)
                        {
                            case BackpackGoodsType.BigBall:
                                isBigBall = true;
                                break;
                            case BackpackGoodsType.PowerBall:
                                isPowerBall = true;
                                break;
                            case BackpackGoodsType.BonusBall:
                                // Only the bonus ball has an immediate effect here; the other two
                                // just raise their effect flags.
                                MusicManager.Instance.PlayClip(AudioType.BonusBall, Vector3.zero);
                                Main.instance.BonusBall();
                                break;
                        }
                        // Deducts the used prop and redraws the three counters.
                        PlayerData.Instance.AddBackpackGoods(curType, -1);
                        UpdateBallCount();
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder();
                        sb.Append(line1 + "\n" + line2 + "\n" + line3);
                        OpenBuyInformUI(curType, sb.ToString());
                    }
                }
                else
                {
                    ShowInformUIMessage("提示：单次闯关只能使用3次道具");
                }
            }
        }

    }


    public void ShowInformUIMessage(string text, int showTime = 3)
    {
        tooltip.ShowInformUIMessage(text, showTime);
    }



    /// <summary>
    /// Sets isShowPayUI, stops Time.timeScale and marks Main paused. While that pause flag is set,
    /// Judgement refuses props.
    /// </summary>
    public void OpenBuyInformUI(BackpackGoodsType type, string content)
    {
        ResultAccounts.instanse.isShowPayUI = true;
        Time.timeScale = 0;
        Main.instance.IsPause = true;
        contentText.text = content;
        Mask.SetActive(true);
        buyPanelTs.SetActive(true);
        // SetUpdate(true) makes the tween ignore timeScale, which is 0 at this point; without it
        // the panel would not scale up.
        buyPanelTs.transform.DOScale(Vector3.one, 0.2f).SetEase(Ease.OutBack).SetUpdate(true);
    }

    public void CloseBuyInformUI()
    {
        // The panel is deactivated only after the unscaled shrink finishes.
        buyPanelTs.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
       {
           buyPanelTs.SetActive(false);
       }).SetUpdate(true);

        // Resumes only if neither game-over nor the pause screen is showing, so closing over
        // either keeps the game frozen.
        if (!(ResultAccounts.instanse.isGameOver || ResultAccounts.instanse.isShowPauseUI))
        {
            Time.timeScale = 1;
            Main.instance.IsPause = false;
        }
        MusicManager.Instance.ButtonClickAudio(0);
        ResultAccounts.instanse.isShowPayUI = false;
    }


    /// <summary>
    /// Assigning null before adding drops any handler left on the shared SDK object, so an earlier
    /// purchase's callback cannot fire for this one. None buys FillUpStamina with
    /// SpendAllMoneySuccess. Each prop type maps to the product of the same name with
    /// SpendMoneySuccess.
    /// </summary>
    public void BuyBall()
    {
        if (curType == BackpackGoodsType.None)
        {
            SDKManager.Instance.SDK.PaySuccessEvent = null;
            SDKManager.Instance.SDK.PaySuccessEvent += SpendAllMoneySuccess;
            SDKManager.Instance.SDK.DoBuyProduct(ProductType.FillUpStamina);
            MusicManager.Instance.ButtonClickAudio(0);
        }
        else
        {
            SDKManager.Instance.SDK.PaySuccessEvent = null;
            SDKManager.Instance.SDK.PaySuccessEvent += SpendMoneySuccess;
            if (curType == BackpackGoodsType.BonusBall)
            {
                SDKManager.Instance.SDK.DoBuyProduct(ProductType.BonusBall);
            }
            else if (curType == BackpackGoodsType.PowerBall)
            {
                SDKManager.Instance.SDK.DoBuyProduct(ProductType.PowerBall);
            }
            else if (curType == BackpackGoodsType.BigBall)
            {
                SDKManager.Instance.SDK.DoBuyProduct(ProductType.BigBall);
            }
        }

    }

    /// <summary>
    /// Appending string.Empty turns the count into text. Counts of 10 or more use font size 30 and
    /// smaller counts 40; for example, 9 shows at 40 and 12 at 30.
    /// </summary>
    public void UpdateBallCount()
    {
        BigBallCount.text = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BigBall) + string.Empty;
        PowerBallCount.text = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.PowerBall) + string.Empty;
        BonusBallCount.text = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall) + string.Empty;

        BigBallCount.fontSize = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BigBall) >= 10 ? 30 : 40;
        PowerBallCount.fontSize = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.PowerBall) >= 10 ? 30 : 40;
        BonusBallCount.fontSize = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall) >= 10 ? 30 : 40;
    }

    private void BuyReciprocalBonusProp()
    {
        buyPanelTs.SetActive(false);
    }

    /// <summary>
    /// Adds StaminaUpLimit stamina and shows a success tooltip only under NoSDK. It then closes the
    /// panel with the same resume rule as CloseBuyInformUI, but without the click sound.
    /// </summary>
    private void SpendAllMoneySuccess()
    {
        PlayerData.Instance.AddStamina(PlayerData.Instance.StaminaUpLimit);

        if (SDKManager.Instance.CurrentSDKType == SDKType.NoSDK)
        {
            ShowInformUIMessage("购买成功");
        }
        buyPanelTs.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            buyPanelTs.SetActive(false);
        }).SetUpdate(true);

        if (!(ResultAccounts.instanse.isGameOver || ResultAccounts.instanse.isShowPauseUI))
        {
            Time.timeScale = 1;
            Main.instance.IsPause = false;
        }
        ResultAccounts.instanse.isShowPayUI = false;
    }

    //购买道具成功
    private void SpendMoneySuccess()
    {
        PlayerData.Instance.AddBackpackGoods(curType, 1);
        UpdateBallCount();

        buyPanelTs.transform.DOScale(Vector3.zero, 0.2f).OnComplete(() =>
        {
            buyPanelTs.SetActive(false);
        }).SetUpdate(true);

        if (!(ResultAccounts.instanse.isGameOver || ResultAccounts.instanse.isShowPauseUI))
        {
            Time.timeScale = 1;
            Main.instance.IsPause = false;
        }
        MusicManager.Instance.ButtonClickAudio(0);
        ResultAccounts.instanse.isShowPayUI = false;

    }


    private void CancelBuying()
    {
        buyPanelTs.SetActive(false);
    }

    private void BuyIce()
    {
        buyPanelTs.SetActive(false);
    }
}
