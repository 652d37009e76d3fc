/*
 * Opens a purchase confirmation for one of three gift bags when its button is clicked, in the same
 * way as the diamond tiers. The serialized giftType selects a bag-name line and a price line,
 * which are joined with the game-name line using newlines. The text goes, with the matching
 * UIInformType, to UIManager's inform UI. Unmatched values do nothing.
 */
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GiftItem : MonoBehaviour
{
    [SerializeField]
    private GiftType giftType;
    public void GiftBuyOnClick()
    {
        string gameNameStr = null;
        string giftNameStr = null;
        string priceStr = null;
        StringBuilder sb = new StringBuilder();
        // Each case pairs its own bag name and price with its own UIInformType, GiftBagOne to
        // GiftBagThree.
        switch (giftType)
        {
            case GiftType.GiftOne:
                gameNameStr = "游戏名称：全金属打击";
                giftNameStr = "礼包名称：畅玩大礼包";
                priceStr = "礼包价格：9元";
                sb.Append(gameNameStr + "\n" + giftNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.GiftBagOne, sb.ToString());
                break;
            case GiftType.GiftTwo:
                gameNameStr = "游戏名称：全金属打击";
                giftNameStr = "礼包名称：豪华大礼包";
                priceStr = "礼包价格：20元";
                sb.Append(gameNameStr + "\n" + giftNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.GiftBagTwo, sb.ToString());
                break;
            case GiftType.GiftThree:
                gameNameStr = "游戏名称：全金属打击";
                giftNameStr = "礼包名称：闯关大礼包";
                priceStr = "礼包价格：30元";
                sb.Append(gameNameStr + "\n" + giftNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.GiftBagThree, sb.ToString());
                break;
            default: break;
        }
    }
}
