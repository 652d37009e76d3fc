/*
 * Slides the gift bag panel in and out behind a mask and turns main-UI drag off while it is open.
 * The close tween's callback hides the panel only if the mask is still off. Reopening during the
 * 0.4 s close therefore keeps the panel visible.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GiftBagManager : MonoBehaviour
{

    [SerializeField]
    private GameObject maskGO = default;

    [SerializeField]
    private GameObject giftPanelRootGO = default;

    private Vector3 startPos;
    private Vector3 endPos;

    // Use this for initialization
    void Start()
    {
        startPos = giftPanelRootGO.transform.localPosition;
        // The panel opens 1100 units below its editor position.
        endPos = new Vector3(startPos.x, startPos.y - 1100, startPos.z);
    }


    public void OpenGiftPanel()
    {
        MainUI.Instance.IsAllowDrag = false;
        maskGO.SetActive(true);
        giftPanelRootGO.SetActive(true);
        giftPanelRootGO.transform.DOLocalMove(endPos, 0.6f).SetUpdate(true).SetEase(Ease.OutBack); ;
    }

    public void CloseGiftPanel()
    {
        MusicManager.Instance.ButtonClickAudio(0);
        maskGO.SetActive(false);
        giftPanelRootGO.transform.DOLocalMove(startPos, 0.4f).SetUpdate(true).SetEase(Ease.OutBack)
            .OnComplete(closeGiftPanelCallBack);
    }

    private void closeGiftPanelCallBack()
    {
        if (maskGO.activeSelf)
        {
            return;
        }
        giftPanelRootGO.SetActive(false);
        // Unlike the backpack's close callback, this one turns drag back on without checking the
        // shop's mask.
        MainUI.Instance.IsAllowDrag = true;
    }
}
