/*
 * Opens a purchase confirmation for one diamond tier when its button is clicked. The serialized
 * type picks one of four branches. Each branch builds a three-line message (a game-name line, an
 * item-name line and a price line, joined with newlines) and passes it, with the matching
 * UIInformType, to the inform UI held by UIManager. A type outside the four cases does nothing.
 */
using System.Text;
using UnityEngine;

public class DiamondItem : MonoBehaviour
{
    /// <summary>
    /// Set per button in the Inspector; it selects both the message text and the UIInformType
    /// passed on, and in each case the two belong to the same tier.
    /// </summary>
    [SerializeField]
    private DiamondType type;
    public void DiamondBuyOnClick()
    {
        string gameNameStr = null;
        string propNameStr = null;
        string priceStr = null;
        // Each branch makes a single Append, so the message is exactly the three joined lines.
        StringBuilder sb = new StringBuilder();
        // The branches differ in the price line and in the UIInformType handed to OpenBuyInformUI;
        // the game-name line is the same in every case.
        switch (type)
        {
            case DiamondType.DiamondTypeOne:
                gameNameStr = "游戏名称：全金属打击";
                propNameStr = "道具名称：钻石";
                priceStr = "礼包价格：1元";
                sb.Append(gameNameStr + "\n" + propNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeOne,sb.ToString());
                break;
            case DiamondType.DiamondTypeTwo:
                gameNameStr = "游戏名称：全金属打击";
                propNameStr = "道具名称：钻石";
                priceStr = "礼包价格：3元";
                sb.Append(gameNameStr + "\n" + propNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeTwo, sb.ToString());
                break;
            case DiamondType.DiamondTypeThree:
                gameNameStr = "游戏名称：全金属打击";
                propNameStr = "道具名称：钻石";
                priceStr = "礼包价格：6元";
                sb.Append(gameNameStr + "\n" + propNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeThree, sb.ToString());
                break;
            case DiamondType.DiamondTypeFour:
                gameNameStr = "游戏名称：全金属打击";
                propNameStr = "礼包名称：钻石";
                priceStr = "礼包价格：9元";
                sb.Append(gameNameStr + "\n" + propNameStr + "\n" + priceStr);
                UIManager.Instance.InformUIInstance.OpenBuyInformUI(UIInformType.DiamondTypeFour, sb.ToString());
                break;
            default: break;
        }
    }
}
