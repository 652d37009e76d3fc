/*
 * Buys one backpack item for diamonds. The price is parsed from the label text, and the item is
 * added only when PlayerData manages to deduct it; either way a success or failure message is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class PropItem : MonoBehaviour
{
    [SerializeField]
    private BackpackGoodsType type;
    [SerializeField]
    private Text countText;
    public void PropBuyOnClick()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        // int.Parse throws FormatException when the label is not a whole number.
        if (PlayerData.Instance.SubtractDiamond(int.Parse(countText.text)))
        {
            PlayerData.Instance.AddBackpackGoods(type, 1);
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买成功", 3);
        }
        else
        {
            UIManager.Instance.InformUIInstance.ShowInformUIMessage("购买失败", 3);
        }
    }
}
