/*
 * Slides the backpack panel in and out and fills a grid of sixteen cells with the goods the player
 * owns. It also handles cell selection and the description hint. OpenBackpackUI calls
 * InitBackpack, which rebuilds the cells from the backpackItem prefab each time, while
 * RefreshBackpack reuses the existing cells. Owned goods are packed to the front of the grid in
 * enum order, so a cell's Id is its grid slot, not its goods type. Cells call ClickItem, which
 * re-initializes every cell and then shows or hides the hint.
 */
using DG.Tweening;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class BackpackManager : MonoBehaviour
{
    [SerializeField]
    private GameObject maskGO = default;

    [SerializeField]
    private GameObject backpackRootGO = default;

    [SerializeField]
    private GridLayoutGroup group = default;

    [SerializeField]
    private BackpackItem backpackItem = default;

    [SerializeField]
    private Image hintImg = default;

    [SerializeField]
    private Text hintText = default;

    private Vector3 startPos;
    private Vector3 endPos;
    /// <summary>
    /// Cells in grid order, so each list index equals that cell's Id.
    /// </summary>
    private List<BackpackItem> backpackList = new List<BackpackItem>();

    // Use this for initialization
    void Start()
    {
        startPos = backpackRootGO.transform.localPosition;
        // The panel opens 1150 units below its editor position; for a start y of 600, endPos.y is
        // -550.
        endPos = new Vector3(startPos.x, startPos.y - 1150, startPos.z);
    }

    public void OpenPropUI()
    {
        // The backpack closes before the shop opens, and its close callback leaves drag disabled
        // while the shop's mask object is active.
        CloseBackpackUI();
        MainUI.Instance.IsAllowDrag = false;
        UIManager.Instance.OpenShopPropUI();
    }


    public void OpenBackpackUI()
    {
        InitBackpack();
        MainUI.Instance.IsAllowDrag = false;
        maskGO.SetActive(true);
        backpackRootGO.SetActive(true);
        // SetUpdate(true) runs the tween on unscaled time, so the panel still moves while
        // Time.timeScale is 0.
        backpackRootGO.transform.DOLocalMove(endPos, 0.5f).SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void CloseBackpackUI()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        maskGO.SetActive(false);
        backpackRootGO.transform.DOLocalMove(startPos, 0.4f).SetUpdate(true).SetEase(Ease.OutBack).OnComplete(closeBackpackUICallBack);
    }

    private void closeBackpackUICallBack()
    {
        // If the panel was reopened during the 0.4 s close tween, the mask is active again and the
        // panel must stay shown.
        if (maskGO.activeSelf)
        {
            return;
        }
        backpackRootGO.SetActive(false);
        // The shop opened from the backpack keeps dragging off until it closes.
        if (!UIManager.Instance.ShopManagerInstance.MaskObj.activeSelf)
        {
            MainUI.Instance.IsAllowDrag = true;
        }
    }

    public void InitBackpack()
    {
        for (int i = 0; i < backpackList.Count; i++)
        {
            if (backpackList[i] != null)
            {
                Destroy(backpackList[i].gameObject);
            }
        }
        backpackList.Clear();

        for (int i = 0; i < 16; i++)
        {
            BackpackItem item = Instantiate<BackpackItem>(backpackItem);
            item.Id = i;
            item.name = "item" + i;
            backpackList.Add(item);
            item.transform.SetParent(this.group.transform);
            item.transform.localScale = Vector3.one;
            backpackList[i].InitBackpackGood(BackpackGoodsType.None);
            item.gameObject.SetActive(true);
        }

        int index = 0;
        for (int i = 0; i < 16; i++)
        {
            // Only indices below BackpackGoodsTypeCount are goods types, and index advances only
            // for owned goods. With owned types 2 and 5, cell 0 gets type 2, cell 1 gets type 5,
            // and the rest stay empty.
            if (i < (int)BackpackGoodsType.BackpackGoodsTypeCount && PlayerData.Instance.GetBackpackGoodsTypeCount((BackpackGoodsType)i) > 0)
            {
                backpackList[index++].InitBackpackGood((BackpackGoodsType)i);
            }
        }

    }

    public void RefreshBackpack()
    {
        for (int i = 0; i < backpackList.Count; i++)
        {
            // Resetting every cell to None first clears goods whose count dropped to zero before
            // the owned ones are packed again from cell 0.
            backpackList[i].InitBackpackGood(BackpackGoodsType.None);
        }

        int index = 0;
        for (int i = 0; i < backpackList.Count; i++)
        {
            if (i < (int)BackpackGoodsType.BackpackGoodsTypeCount && PlayerData.Instance.GetBackpackGoodsTypeCount((BackpackGoodsType)i) > 0)
            {
                backpackList[index++].InitBackpackGood((BackpackGoodsType)i);
            }
        }
    }

    public void ClickItem(int id, bool noSelected)
    {
        for (int i = 0; i < backpackList.Count; i++)
        {
            var item = backpackList[i];
            // The tapped cell is selected and every other cell is deselected; when noSelected is
            // true, all cells are deselected.
            if (item.Id == id && !noSelected)
            {
                MusicManager.Instance.ButtonClickAudio(1);
                item.Select();
            }
            else
            {
                item.NoSelect();
            }
        }
        if (noSelected)
        {
            MusicManager.Instance.ButtonClickAudio(1);
            this.CloseHint();
        }
        else
        {
            for (int i = 0; i < backpackList.Count; i++)
            {
                var item = backpackList[i];
                // Reached only when noSelected is false. Goods valued above StaminaGoodsFive get a
                // text hint, while stamina goods rely on their use button instead.
                if (item.Id == id && !noSelected && (int)item.GoodsType > (int)BackpackGoodsType.StaminaGoodsFive)//选中了道具不为空，并且不为体力类道具
                {
                    string goodType = null;
                    string goodIntroduce = null;
                    switch (item.GoodsType)
                    {
                        case BackpackGoodsType.BigBall:
                            goodType = "名称：巨型\n";
                            goodIntroduce = "效果：抛出的球会变大";
                            break;
                        case BackpackGoodsType.BonusBall:
                            goodType = "名称：额外球\n";
                            goodIntroduce = "效果：使用后额外获得一个球";
                            break;
                        case BackpackGoodsType.GeminiBall:
                            goodType = "名称：子母球\n";
                            goodIntroduce = "效果：抛出的球会分裂出一个球";
                            break;
                        case BackpackGoodsType.PowerBall:
                            goodType = "名称：加速球\n";
                            goodIntroduce = "效果：使用后抛出的球是加速球";
                            break;
                        default:
                            break;
                    }

                    StringBuilder sb = new StringBuilder();
                    sb.Append(goodType);
                    sb.Append(goodIntroduce);

                    Vector3 showPos;
                    // A cell at or left of world x 0 gets its hint 12 units to the right. Any
                    // other cell gets the hint mirrored on x and placed 12 units to the left, both
                    // 11 units below.
                    if (item.transform.position.x <= 0)
                    {
                        hintImg.transform.localScale = Vector3.one;
                        hintText.transform.localScale = Vector3.one;
                        showPos = item.transform.position + new Vector3(12, -11, 0);
                    }
                    else
                    {
                        hintImg.transform.localScale = new Vector3(-1, 1, 1);
                        hintText.transform.localScale = new Vector3(-1, 1, 1);
                        showPos = item.transform.position + new Vector3(-12, -11, 0);
                    }

                    this.ShowHint(showPos, sb.ToString());

                    break;
                }
                // Runs for each cell before the tapped one, and for all cells when the tapped cell
                // holds stamina goods, so in that case the hint ends hidden.
                this.CloseHint();
            }
        }
    }

    /// <summary>
    /// Deselecting re-initializes each cell, which also hides every use button.
    /// </summary>
    public void NoOneSelectClick()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        for (int i = 0; i < backpackList.Count; i++)
        {
            var item = backpackList[i];
            item.NoSelect();
        }
    }

    public void ShowHint(Vector3 pos, string content)
    {
        hintImg.transform.position = pos;
        hintImg.gameObject.SetActive(true);
        hintText.text = content;
    }

    public void CloseHint()
    {
        hintImg.gameObject.SetActive(false);
    }
}
