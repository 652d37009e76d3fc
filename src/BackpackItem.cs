/*
 * Shows one backpack grid cell, with its goods icon and count, and passes taps on to the backpack
 * manager. InitBackpackGood rebuilds the cell's whole state from GoodsType, IsSelected and
 * IsAllowClick. Select and NoSelect only set those two flags and call it again. A filled cell
 * reports a tap as a selection of its Id, while an empty cell reports it as a deselect-all. Only
 * stamina goods get a use action, which spends one item and opens the health panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BackpackItem :MonoBehaviour
{
    public int Id;

    public BackpackGoodsType GoodsType = BackpackGoodsType.None;

    /// <summary>
    /// Indexed by the goods type's integer value, so it needs an entry at every index a non-None
    /// type can take.
    /// </summary>
    [SerializeField]
    private List<Image> iconList;

    [SerializeField]
    private Text propCount;

    [SerializeField]
    private Button useBtn;

    [SerializeField]
    private Image selectedImg;

    [HideInInspector]
    public bool IsAllowClick;

    [HideInInspector]
    public bool IsSelected;


    /// <summary>
    /// 初始化背包物品格子
    /// </summary>
    /// <param name="type"></param>
    public void InitBackpackGood(BackpackGoodsType type)
    {
        GoodsType = type;
        showIcon(GoodsType);
        if (type != BackpackGoodsType.None)
        {
            // Listeners are cleared before adding because this method runs again on every select,
            // deselect and refresh, and the handlers would otherwise stack.
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(BackpackItemOnClick);
            propCount.transform.parent.gameObject.SetActive(true);
            propCount.text = PlayerData.Instance.GetBackpackGoodsTypeCount(type).ToString();
        }
        else
        {
            transform.GetComponent<Button>().onClick.RemoveAllListeners();
            transform.GetComponent<Button>().onClick.AddListener(NoBackpackItemSelectOnClick);
            propCount.transform.parent.gameObject.SetActive(false);
        }

        useBtn.onClick.RemoveAllListeners();

        

        // showIcon has just hidden the selection frame, so this line puts it back from IsSelected.
        selectedImg.gameObject.SetActive(IsSelected);

        switch (type)
        {
            case BackpackGoodsType.StaminaGoodsOne:
            case BackpackGoodsType.StaminaGoodsTwo:
            case BackpackGoodsType.StaminaGoodsThree:
            case BackpackGoodsType.StaminaGoodsFour:
            case BackpackGoodsType.StaminaGoodsFive:
                {
                    // Select sets IsAllowClick together with IsSelected, so the use button appears
                    // on a stamina cell once it is selected and is hidden again by NoSelect.
                    useBtn.gameObject.SetActive(IsAllowClick);
                    if (IsAllowClick)
                    {
                        useBtn.onClick.RemoveAllListeners();
                        useBtn.onClick.AddListener(() =>
                        {
                            // The lambda captures type, so the button spends one item of the type
                            // this cell held when the button was wired.
                            PlayerData.Instance.UseBackpackGoods(type, 1);
                            UIManager.Instance.HealthPanelInstance.Show();
                        });
                    }
                }
                break;
            case BackpackGoodsType.BigBall:
                useBtn.gameObject.SetActive(false);
                break;
            case BackpackGoodsType.BonusBall:
                useBtn.gameObject.SetActive(false);
                break;
            case BackpackGoodsType.GeminiBall:
                useBtn.gameObject.SetActive(false);
                break;
            case BackpackGoodsType.PowerBall:
                useBtn.gameObject.SetActive(false);
                break;
            case BackpackGoodsType.BackpackGoodsTypeCount:
                useBtn.gameObject.SetActive(false);
                break;
            case BackpackGoodsType.None:
                useBtn.gameObject.SetActive(false);
                // Every empty cell closes the manager's hint, so InitBackpack and RefreshBackpack,
                // which first reset all cells to None, also hide any open hint.
                UIManager.Instance.BackpackManagerInstance.CloseHint();
                break;
            default:
                break;
        }
    }

    public void BackpackItemOnClick()
    {
        UIManager.Instance.BackpackManagerInstance.ClickItem(Id, false);
    }

    public void NoBackpackItemSelectOnClick()
    {
        UIManager.Instance.BackpackManagerInstance.ClickItem(Id, true);
    }

    private void showIcon(BackpackGoodsType type)
    {
        for (int i = 0; i < iconList.Count; i++)
        {
            iconList[i].gameObject.SetActive(false);
        }
        if (type != BackpackGoodsType.None)
        {
            iconList[((int)type)].gameObject.SetActive(true);
        }
        selectedImg.gameObject.SetActive(false);
    }

    /// <summary>
    /// 选中
    /// </summary>
    public void Select()
    {
        this.IsAllowClick = true;
        this.IsSelected = true;
        InitBackpackGood(GoodsType);
    }

    /// <summary>
    /// 未选中
    /// </summary>
    public void NoSelect()
    {
        this.IsSelected = false;
        this.IsAllowClick = false;
        InitBackpackGood(GoodsType);
    }
}
