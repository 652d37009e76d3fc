/*
 * Shows the player's stamina and three stamina items in a panel that slides in and out, and sells
 * those items for diamonds. Every buy, use or refill button calls into PlayerData and then Show.
 * Show rereads the stamina, the limit and the three item counts, and sets the labels, backgrounds
 * and button pairs from them, so the panel keeps no copy of that state. Start must run before
 * OpenHealthPanel or CloseHealthPanel, since it records the two positions the tweens move between.
 * Mask also serves as the open flag that the close callback checks.
 */
using QFramework;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Text;

public class HealthPanel : MonoBehaviour
{
    public Text Health;
    public Text Health1;
    public Transform bg1;
    public Transform bg2;

    // 能量道具
    public Transform buy1;
    public Transform buy2;
    public Transform buy3;
    public Transform buy4;
    public Transform buy5;
    public Transform buy6;
    public Text discount1;
    public Text discount2;
    public Text discount3;

    public GameObject Mask;

    [SerializeField]
    private GameObject healthPanelRootGO;
    private Vector3 startPos;
    private Vector3 endPos;

    private void Start() {
        startPos = healthPanelRootGO.transform.localPosition;
        // endPos lies 1100 units below the start, so a start y of 600 gives -500; the panel opens
        // by sliding there.
        endPos = new Vector3(
            startPos.x,
            startPos.y - 1100f,
            startPos.z
        );
        // Filled once on start so the labels are correct before the panel is first opened.
        Show();
    }

    

    /// <summary>
    /// Costs 10 diamonds for StaminaGoodsTwo. With fewer than 10, nothing is charged and the player
    /// is sent to the DiamondTypeFour purchase prompt instead.
    /// </summary>
    public void BuyItem1() {
        if(PlayerData.Instance.Diamond < 10) {
            string gameName = "游戏名称：全金属打击";
            string giftName = "礼包名称：钻石";
            string giftPrice = "礼包价格：9元";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(gameName + '\n' + giftName + '\n' + giftPrice);
            UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeFour, stringBuilder.ToString());
        }
        else {
            MusicManager.Instance.ButtonClickAudio(1);

            PlayerData.Instance.SubtractDiamond(10);
            // The item is added and then used at once, so its backpack count ends where it began
            // and Show keeps the same buy or use button.
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 1);

            PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 1);
            Show();
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
    }

    /// <summary>
    /// Same flow as BuyItem1, at 20 diamonds, for StaminaGoodsThree.
    /// </summary>
    public void BuyItem2() {
         if(PlayerData.Instance.Diamond < 20) {
             string gameName = "游戏名称：全金属打击";
            string giftName = "礼包名称：钻石";
            string giftPrice = "礼包价格：9元";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(gameName + '\n' + giftName + '\n' + giftPrice);
            UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeFour, stringBuilder.ToString());
        }
        else {
            MusicManager.Instance.ButtonClickAudio(1);

            PlayerData.Instance.SubtractDiamond(20);
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 1);

            PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 1);
            Show();
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
    }

    /// <summary>
    /// Same flow as BuyItem1, at 35 diamonds, for StaminaGoodsFour.
    /// </summary>
    public void BuyItem3() {
         if(PlayerData.Instance.Diamond < 35) {
             string gameName = "游戏名称：全金属打击";
            string giftName = "礼包名称：钻石";
            string giftPrice = "礼包价格：9元";
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(gameName + '\n' + giftName + '\n' + giftPrice);
            UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeFour, stringBuilder.ToString());
        }
        else {
            MusicManager.Instance.ButtonClickAudio(1);

            PlayerData.Instance.SubtractDiamond(35);
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.StaminaGoodsFour, 1);

            PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsFour, 1);
            Show();
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
    }

    /// <summary>
    /// Reached from the use button, which Show displays only while the StaminaGoodsTwo count is
    /// above zero; Show then updates the count and may swap back to the buy button.
    /// </summary>
    public void UseItem1() {
        MusicManager.Instance.ButtonClickAudio(1);

        PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 1);
        Show();
    }

    public void UseItem2() {
        MusicManager.Instance.ButtonClickAudio(1);

        PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 1);
        Show();
    }

    public void UseItem3() {
        MusicManager.Instance.ButtonClickAudio(1);

        PlayerData.Instance.UseBackpackGoods(BackpackGoodsType.StaminaGoodsFour, 1);
        Show();
    }

    /// <summary>
    /// Adds a full StaminaUpLimit for 100 diamonds, e.g. 5 points when the limit is 5, whatever the
    /// current stamina is. Show runs in both branches, so the panel reflects the result either way.
    /// </summary>
    public void DiamondBuy()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        if (PlayerData.Instance.Diamond >= 100)
        {
            PlayerData.Instance.AddStamina(PlayerData.Instance.StaminaUpLimit);
            PlayerData.Instance.Diamond -= 100;
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
        else
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("钻石不足", 3);
        Show();
    }

    public void Show() {
        int currentHealth = PlayerData.Instance.Stamina;
        int healthMax = PlayerData.Instance.StaminaUpLimit;

        // Stamina above the limit is displayed as the limit, e.g. 7 of 5 reads "5/5", and bg2
        // marks the full state.
        if (currentHealth >= healthMax) {
            currentHealth = healthMax;
            bg1.gameObject.SetActive(false);
            bg2.gameObject.SetActive(true);
        } else {
            bg1.gameObject.SetActive(true);
            bg2.gameObject.SetActive(false);
        }

        Health.text = string.Format("{0}/{1}", currentHealth, healthMax);
        Health1.text = string.Format("{0}/{1}", currentHealth, healthMax);

        // Each stays true while the item count is zero, showing the buy button; owning one or
        // more shows the use button instead.
        bool noStaminaGoodsTwo = true;
        bool noStaminaGoodsThree = true;
        bool noStaminaGoodsFour = true;

        if (PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsTwo) > 0) {
            noStaminaGoodsTwo = false;
        }
        if (PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsThree) > 0) {
            noStaminaGoodsThree = false;
        }
        if (PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsFour) > 0) {
            noStaminaGoodsFour = false;
        }

        buy1.gameObject.SetActive(noStaminaGoodsTwo);
        buy2.gameObject.SetActive(!noStaminaGoodsTwo);
        buy3.gameObject.SetActive(noStaminaGoodsThree);
        buy4.gameObject.SetActive(!noStaminaGoodsThree);
        buy5.gameObject.SetActive(noStaminaGoodsFour);
        buy6.gameObject.SetActive(!noStaminaGoodsFour);

        // The counts are read again here rather than reused from the checks above; each one feeds
        // a badge through ShowLabel.
        int discountCount1 = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsTwo);
        int discountCount2 = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsThree);
        int discountCount3 = PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsFour);

        ShowLabel(discountCount1, discount1);
        ShowLabel(discountCount2, discount2);
        ShowLabel(discountCount3, discount3);
    }

    /// <summary>
    /// A zero count hides the label's parent, and everything under that parent with it; any other
    /// count makes it visible and writes the number.
    /// </summary>
    public void ShowLabel(int count, Text text) {
        if (count == 0) {
            text.transform.parent.gameObject.SetActive(false);
        } else {
            text.transform.parent.gameObject.SetActive(true);
            text.text = count.ToString();
        }
    }

    /// <summary>
    /// Refreshes before the slide so no stale numbers appear, and blocks dragging of the main UI
    /// while the panel is open. SetUpdate(true) makes the 0.6 s slide ignore Time.timeScale, so it
    /// still plays while the game is paused.
    /// </summary>
    public void OpenHealthPanel() {
        MusicManager.Instance.ButtonClickAudio(0);
        Show();
        Mask.SetActive(true);
        MainUI.Instance.IsAllowDrag = false;
        healthPanelRootGO.gameObject.SetActive(true);
        healthPanelRootGO.transform.DOLocalMove(endPos, 0.6f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void CloseHealthPanel(bool backToStage = false) {
        MusicManager.Instance.ButtonClickAudio(0);
        Mask.SetActive(false);
        // Mask is cleared at once, but the slide back takes 0.2 s. A reopen during that time sets
        // Mask again, and the default completion below then leaves the panel shown.
        Tweener tweener = healthPanelRootGO.transform.DOLocalMove(startPos, 0.2f).SetUpdate(true).SetEase(Ease.OutBack);
        // 体验5关卡 提前结束返回选关场景
        if (backToStage)
        {
            UIPanelType type;
            // Picks the stage-select panel from UnlockStage: 2 and 3 map to their own panels, and
            // any other value, including 1 or anything above 3, falls back to StageOne.
            switch (PlayerData.Instance.UnlockStage)
            {
                case 2:
                    type = UIPanelType.StageTwo;
                    break;
                case 3:
                    type = UIPanelType.StageThree;
                    break;
                default:
                    type = UIPanelType.StageOne;
                    break;
            }
            // On this path dragging is not re-enabled; the panel is hidden and navigation happens
            // only after the slide ends.
            tweener.OnComplete(delegate ()
            {
                healthPanelRootGO.gameObject.SetActive(false);
                MainUI.Instance.GotoUIPanel(type);
            });
        }
        else
        {
            tweener.OnComplete(delegate ()
            {
                if (Mask.activeSelf) return;
                healthPanelRootGO.gameObject.SetActive(false);
                MainUI.Instance.IsAllowDrag = true;
            });
        }
    }
}
