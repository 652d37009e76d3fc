/*
 * Runs a loading screen: Start shows it, frees unused assets and loads the main UI scene or the
 * level chosen in PlayerData, depending on Game's IsEnterUIScene. The load runs asynchronously
 * with activation held back while a counter steps 1 to 100, one per frame.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;

public class SceneLoading : MonoBehaviour {
    [SerializeField] private GameObject loadingObj;
    [SerializeField] private Transform loadIconTran;
    private int DisplayProgress = 0;

    // Use this for initialization
    void Start()
    {
        loadingObj.SetActive(true);
        Resources.UnloadUnusedAssets();
        StartCoroutine(loadNewScene());
    }

    // Update is called once per frame
    void Update()
    {
        // The counter sits at 80 for one frame, so the half-second shrink tween starts once.
        if(DisplayProgress == 80)
        {
            loadIconTran.DOScale(Vector3.zero, 0.5f);
        }
    }

    IEnumerator loadNewScene()
    {
        if (Game.Instance.IsEnterUIScene)
        {
            StartCoroutine(startLoading("MainUI"));
        }
        else
        {
            yield return null;//等待一帧, 不然可能新场景还没初始化好.

            // Stage 2 and level 3 give the name "level2-3".
            string sceneName = "level" + PlayerData.Instance.CurrentSelectedStage + "-" + PlayerData.Instance.CurrentSelectedLevel;
            StartCoroutine(startLoading(sceneName));
        }
        
    }

    IEnumerator startLoading(string sceneName)
    {
        int displayProgress = 0;
        int toProgress = 0;
        AsyncOperation op = Application.LoadLevelAsync(sceneName);
        op.allowSceneActivation = false; //不允许加载结束后立即启用该场景(禁止跳转).
        toProgress = 100;//规定进度条的最大值为100;
        // The bar takes 100 frames whatever the real progress; the scene switches after that, or
        // when loading ends if later.
        while (displayProgress < toProgress)
        { //只要进度未达到100,就每一帧增加1
            displayProgress++;
            DisplayProgress = displayProgress;
            yield return new WaitForEndOfFrame();//等待一帧(状态否则锁帧会特别卡)
        }
        op.allowSceneActivation = true;//加载完成时启动该场景(允许跳转)
    }
}
