/*
 * Drives one buyable level prop toggle on the level select panel. InitItem sets the lock state,
 * price and highlight from PlayerData progress, and records the unlock level that SelectOnClick
 * later checks. A click then either refunds a selected prop or buys it with diamonds and adds it
 * to the backpack. The price is read back from DiamondCountText, so that text must hold a plain
 * integer.
 */
using UnityEngine;
using System.Text;
using UnityEngine.UI;

public class LevelPropSelectItem : MonoBehaviour
{

    public BackpackGoodsType TypeOfLevelProp;
    [SerializeField]
    private Image selectedImg;
    [SerializeField]
    private Text lockText;
    [SerializeField]
    private Image diamondImg;
    public Text DiamondCountText;
    /// <summary>
    /// Kept across InitItem calls; it holds the last click result and drives the highlight.
    /// </summary>
    [HideInInspector]
    public bool IsSelected = false;

    /// <summary>
    /// Level needed within stage 1 before the prop can be clicked. Only InitItem sets it, so it is
    /// 0 until InitItem runs, and a type outside the switch keeps the previous value.
    /// </summary>
    private int unlockLimit;

    public void InitItem()
    {
        selectedImg.gameObject.SetActive(IsSelected);
        switch (TypeOfLevelProp)
        {
            case BackpackGoodsType.BonusBall:
                diamondImg.gameObject.SetActive(true);
                DiamondCountText.text = "30";
                lockText.gameObject.SetActive(false);
                unlockLimit = 0;
                break;
            case BackpackGoodsType.PowerBall:
                // Unlocked from any stage past 1, or from level 5 of stage 1; stage 1 level 4
                // shows the lock text instead of the price.
                if (PlayerData.Instance.UnlockStage > 1 || (PlayerData.Instance.UnlockStage == 1 && PlayerData.Instance.UnlockLevel >= 5))
                {
                    if(!diamondImg.gameObject.activeSelf)
                    {
                        diamondImg.gameObject.SetActive(true);
                    }
                    DiamondCountText.text = "30";
                    lockText.gameObject.SetActive(false);
                }else
                {
                    diamondImg.gameObject.SetActive(false);
                    lockText.gameObject.SetActive(true);
                    lockText.text = "5关解锁";
                }
                unlockLimit = 5;
                break;
            case BackpackGoodsType.BigBall:
                if (PlayerData.Instance.UnlockStage > 1 || (PlayerData.Instance.UnlockStage == 1 && PlayerData.Instance.UnlockLevel >= 12))
                {
                    if (!diamondImg.gameObject.activeSelf)
                    {
                        diamondImg.gameObject.SetActive(true);
                    }
                    DiamondCountText.text = "30";
                    lockText.gameObject.SetActive(false);
                }
                else
                {
                    diamondImg.gameObject.SetActive(false);
                    lockText.gameObject.SetActive(true);
                    lockText.text = "12关解锁";
                }
                unlockLimit = 12;
                break;
        }
    }

    public void SelectOnClick()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        // This is the InitItem unlock rule, negated. With limit 5, stage 1 level 4 gives 1 <= 1
        // and 4 < 5, so the click is ignored; stage 2 fails the first test and goes on.
        if (PlayerData.Instance.UnlockStage <= 1 && (PlayerData.Instance.UnlockStage != 1 || PlayerData.Instance.UnlockLevel < unlockLimit))
        {
            return;
        }
        // Deselecting undoes the purchase: the price is refunded and the backpack count drops by
        // one.
        if (IsSelected)
        {
            IsSelected = false;
            PlayerData.Instance.AddDiamond(int.Parse(DiamondCountText.text));
            PlayerData.Instance.SetBackpackGoodsTypeCount(TypeOfLevelProp, PlayerData.Instance.GetBackpackGoodsTypeCount(TypeOfLevelProp) - 1);
        }else
        {
            // The price comes from the displayed text, which InitItem sets to 30 for every handled
            // type.
            if (PlayerData.Instance.Diamond >= int.Parse(DiamondCountText.text))
            {
                IsSelected = true;
                PlayerData.Instance.SubtractDiamond(int.Parse(DiamondCountText.text));
                PlayerData.Instance.AddBackpackGoods(TypeOfLevelProp);
            }else
            {
                IsSelected = false;
                // The main menu opens a purchase dialog with a three-line gift description; in
                // game, a short message goes through ResultAccounts.
                if (Application.loadedLevelName.Equals("MainUI"))
                {
                    string gameName = "游戏名称：全金属打击";
                    string giftName = "礼包名称：钻石";
                    string giftPrice = "礼包价格：9元";
                    StringBuilder builder = new StringBuilder();
                    builder.Append(gameName + "\n" + giftName + "\n" + giftPrice);
                    UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeFour,builder.ToString());
                }else
                {
                    ResultAccounts.instanse.PayFunctionInstance.ShowInformUIMessage("钻石不够，快去购买钻石吧");
                }
            }
            
        }
        // Refreshes the highlight after every branch, including a failed purchase, which forces
        // IsSelected to false.
        selectedImg.gameObject.SetActive(IsSelected);
    }
}
