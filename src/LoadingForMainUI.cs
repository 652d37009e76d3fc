/*
 * Covers the main menu with a fading loading overlay and frees listed menu objects once it is
 * opaque. Awake publishes the instance that LevelSelectManager uses. Start records the image
 * colour and hides the root by scaling it to zero, so ShowLoadingUI relies on Start having run.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;

public class LoadingForMainUI : MonoBehaviour
{
    public static LoadingForMainUI Instance;

    [SerializeField]
    private List<GameObject> needDestroyObjList;
    [SerializeField]
    private Image loadingImg;
    [SerializeField]
    private Transform root;

    private Color originalColor;

    void Awake()
    {
        Instance = this;
    }

    void Start()
    {
        originalColor = loadingImg.color;
        root.localScale = Vector3.zero;
    }

    public void ShowLoadingUI()
    {
        // The image starts fully transparent and fades to the recorded colour over 0.3 s.
        Color targetColor = originalColor;
        targetColor.a = 0;
        loadingImg.color = targetColor;
        loadingImg.gameObject.SetActive(true);
        loadingImg.DOColor(originalColor, 0.3f).OnComplete(showLoadingUICallBack);
    }

    private void showLoadingUICallBack()
    {
        root.DOScale(Vector3.one, 0.2f);
        for (int i = 0; i < needDestroyObjList.Count;i++)
        {
            Destroy(needDestroyObjList[i]);
            // Nulling the entries means this list no longer references the destroyed objects when
            // unused assets are unloaded.
            needDestroyObjList[i] = null;
        }
        Resources.UnloadUnusedAssets();
    }
}
