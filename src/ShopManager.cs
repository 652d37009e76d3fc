/*
 * Runs the shop overlay: a panel that drops 1150 units from its scene position over a mask, with
 * three tabs (gift bags, props, diamonds), one shown at a time. Each OpenShop method clears
 * MainUI.IsAllowDrag, picks a tab through openRelevantPanel and tweens the panel down.
 * CloseShopPanel tweens it back, and its callback hides the panel and restores dragging. The
 * diamond label is set on enable and, when RefreshDiamondCount is called, counted toward the new
 * total by a coroutine.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ShopManager : MonoBehaviour
{
    public GameObject ShopObj = null;
    public GameObject MaskObj = null;
    [SerializeField]
    [Header("Gift")]
    private GameObject giftObj = null;
    [SerializeField]
    private Button giftBtn = null;
    [SerializeField]
    private Image giftOn = null;
    [SerializeField]
    private Image giftOff = null;

    [SerializeField]
    [Header("Prop")]
    private GameObject propObj = null;
    [SerializeField]
    private Button propBtn = null;
    [SerializeField]
    private Image propOn = null;
    [SerializeField]
    private Image propOff = null;

    [SerializeField]
    [Header("Diamond")]
    private GameObject diamondObj = null;
    [SerializeField]
    private Button diamondBtn = null;
    [SerializeField]
    private Image diamondOn = null;
    [SerializeField]
    private Image diamondOff = null;
    [SerializeField]
    private Text diamondCountText = null;

    public enum ShopPanelType
    {
        Gift, Prop, Diamond
    }

    /// <summary>
    /// Scene position saved in Start and the lowered position 1150 units below it; the open and
    /// close tweens move between them, so Start must run before any open call.
    /// </summary>
    private Vector3 startPos = Vector3.zero;
    private Vector3 endPos = Vector3.zero;
    /// <summary>
    /// The running count animation, kept so a new refresh can stop it first.
    /// </summary>
    private Coroutine cor = null;

    private void Start()
    {
        startPos = ShopObj.transform.localPosition;
        endPos = new Vector3(startPos.x, startPos.y - 1150, startPos.z);
    }

    private void OnEnable()
    {
        // Shows the current total without animation each time the object is enabled.
        diamondCountText.text = PlayerData.Instance.Diamond.ToString();
    }

    /// <summary>
    /// Only one count animation runs at a time; two would both write the label.
    /// </summary>
    public void RefreshDiamondCount()
    {
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(refreshDiamondCountIenumerator());
    }

    /// <summary>
    /// Counts the label from its displayed number to PlayerData.Diamond, and float.Parse throws if
    /// the label is not numeric. The gap sets the step count: under 50 gives 15, 50 to 99 gives 20,
    /// and 100 or more gives 25. Example: 100 to 220 is a gap of 120, so 25 steps of 4.8, shown as
    /// 104, 109, 114 and so on, every 0.02 s. The label ends on the exact total either way.
    /// </summary>
    public IEnumerator refreshDiamondCountIenumerator()
    {
        float originalCount = float.Parse(diamondCountText.text);
        float gap = PlayerData.Instance.Diamond - originalCount;
        var step = 10f;
        if (Mathf.FloorToInt(Mathf.Abs(gap))/10<5)
        {
            step = 15;
        }
        else if (Mathf.FloorToInt(Mathf.Abs(gap)) / 10 >= 5 && Mathf.FloorToInt(Mathf.Abs(gap)) / 10<10)
        {
            step = 20;
        }
        else if (Mathf.FloorToInt(Mathf.Abs(gap)) / 10 >= 5 )
        {
            step = 25;
        }
        float countPerCount = gap / step;
        // A zero gap takes the else branch, whose loop does not run, so only the final assignment
        // happens.
        if (originalCount<PlayerData.Instance.Diamond)
        {
            while (originalCount < PlayerData.Instance.Diamond)
            {
                originalCount += countPerCount;
                // WaitForSeconds uses scaled time, so the count stalls while Time.timeScale is 0,
                // unlike the shop tweens.
                yield return new WaitForSeconds(0.02f);
                // A floor is written only while it has not passed the target, so an overshooting
                // last step is never shown.
                if (Mathf.FloorToInt(originalCount) <= PlayerData.Instance.Diamond)
                {
                    diamondCountText.text = Mathf.FloorToInt(originalCount).ToString();
                }
            }
        }
        else
        {
            while (originalCount > PlayerData.Instance.Diamond)
            {
                originalCount += countPerCount;
                yield return new WaitForSeconds(0.05f);
                if (Mathf.FloorToInt(originalCount) >= PlayerData.Instance.Diamond)
                {
                    diamondCountText.text = Mathf.FloorToInt(originalCount).ToString();
                }
            }
        }
        diamondCountText.text = PlayerData.Instance.Diamond.ToString();
    }

    public void OpenShopGiftPanel()
    {
        MainUI.Instance.IsAllowDrag = false;
        MaskObj.SetActive(true);
        OpenGiftPanel();
        // SetUpdate(true) makes this DOTween tween ignore Time.timeScale, so the panel opens even
        // while time is paused; OutBack overshoots slightly before settling.
        ShopObj.transform.DOLocalMove(endPos, 0.5f)
            .SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void OpenShopPropPanel()
    {
        MainUI.Instance.IsAllowDrag = false;
        MaskObj.SetActive(true);
        OpenPropPanel();
        ShopObj.transform.DOLocalMove(endPos, 0.5f)
            .OnComplete(() => 
            {
                MainUI.Instance.IsAllowDrag = false;
            })
            .SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void OpenShopDiamondPanel()
    {
        MainUI.Instance.IsAllowDrag = false;
        MaskObj.SetActive(true);
        OpenDiamondPanel();
        ShopObj.transform.DOLocalMove(endPos, 0.5f)
            .SetUpdate(true).SetEase(Ease.OutBack);
    }

    /// <summary>
    /// The mask is hidden first because the completion callback checks it. Reopening the shop
    /// during the 0.4 s slide therefore keeps the panel visible and dragging disabled.
    /// </summary>
    public void CloseShopPanel()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        MaskObj.SetActive(false);
        ShopObj.transform.DOLocalMove(startPos, 0.4f)
            .OnComplete(closeShopPanelCallBack)
            .SetUpdate(true).SetEase(Ease.OutBack);
    }

    public void OpenGiftPanel()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        MaskObj.SetActive(true);
        openRelevantPanel(ShopPanelType.Gift);
    }

    public void OpenPropPanel()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        openRelevantPanel(ShopPanelType.Prop);
    }

    public void OpenDiamondPanel()
    {
        MusicManager.Instance.ButtonClickAudio(1);
        openRelevantPanel(ShopPanelType.Diamond);
    }

    private void closeShopPanelCallBack()
    {
        if (MaskObj.activeSelf)
        {
            return;
        }
        ShopObj.SetActive(false);
        MainUI.Instance.IsAllowDrag = true;
    }

    /// <summary>
    /// Resets all three tabs to their off state, then turns the chosen one on. Its content is
    /// shown, its on image replaces the off image, and the on image becomes the button's
    /// targetGraphic, so the Button's colour transitions act on the visible image.
    /// </summary>
    private void openRelevantPanel(ShopPanelType type)
    {
        ShopObj.SetActive(true);
        giftObj.SetActive(false);
        propObj.SetActive(false);
        diamondObj.SetActive(false);

        giftBtn.targetGraphic = giftOff;
        propBtn.targetGraphic = propOff;
        diamondBtn.targetGraphic = diamondOff;

        giftOn.gameObject.SetActive(false);
        giftOff.gameObject.SetActive(true);
        propOn.gameObject.SetActive(false);
        propOff.gameObject.SetActive(true);
        diamondOn.gameObject.SetActive(false);
        diamondOff.gameObject.SetActive(true);

        switch (type)
        {
            case ShopPanelType.Gift:
                giftObj.SetActive(true);
                giftBtn.targetGraphic = giftOn;
                giftOn.gameObject.SetActive(true);
                giftOff.gameObject.SetActive(false);
                break;
            case ShopPanelType.Prop:
                propObj.SetActive(true);
                propBtn.targetGraphic = propOn;
                propOn.gameObject.SetActive(true);
                propOff.gameObject.SetActive(false);
                break;
            case ShopPanelType.Diamond:
                diamondObj.SetActive(true);
                diamondBtn.targetGraphic = diamondOn;
                diamondOn.gameObject.SetActive(true);
                diamondOff.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }
}
