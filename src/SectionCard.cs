/*
 * A level card that shows either a lock or a level number, up to three stars, and a saved score,
 * and it opens level selection when clicked while unlocked. It offers three ways to swap stars and
 * score: an immediate swap, an alpha cross-fade chained through DOTween completion callbacks, and
 * frame-stepped coroutine flips of scoreParentTran. worldId and levelId, set by LevelItemInit, key
 * every score lookup.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 游戏章节关卡用的卡片
/// </summary>
public class SectionCard : MonoBehaviour
{
    /// <summary>
    /// 表示星星个数
    /// </summary>
    private int _starNum;

    /// <summary>
    /// 是否锁定
    /// </summary>
    private bool _locked;
    /// <summary>
    /// 关卡id
    /// </summary>
    public int levelId;

    /// <summary>
    /// 大关卡id
    /// </summary>
    public int worldId;

    /// <summary>
    /// 代表星星集合
    /// </summary>
    public Image[] starImages;

    /// <summary>
    /// 锁图标
    /// </summary>
    public Image lockImg;

    /// <summary>
    /// 关卡的id
    /// </summary>
    public Text levelText;

    /// <summary>
    /// 分数或者关卡的父节点导航
    /// </summary>
    [SerializeField]
    private Transform scoreParentTran;

    /// <summary>
    /// 星星集合
    /// </summary>
    [SerializeField]
    private GameObject starsObj;



    /// <summary>
    /// 分数
    /// </summary>
    [SerializeField]
    private Text scoreText;

    /// <summary>
    /// 显示星星和分数为一个协程
    /// </summary>
    private Coroutine starCoroutine;
    /// <summary>
    /// Handles of the running flip coroutines, kept so a new flip can stop the old one before both
    /// turn scoreParentTran.
    /// </summary>
    private Coroutine scoreCoroutine;

    /// <summary>
    /// Stored by DisplayScoreOrStars so the completion callbacks fade over the same length.
    /// </summary>
    private float duration;

    /// <summary>
    /// 是否显示星星
    /// </summary>
    private bool isDisplayStar = true;

    /// <summary>
    /// 进入相应的关卡
    /// </summary>
    public void OnClickLevel()
    {

        if (!_locked)
        {
            // Copies MainUI's current panel type into Game before opening level selection for this
            // worldId and levelId; a locked card plays click sound 2 instead.
            Game.Instance.CurrentUIPanelType = MainUI.Instance.CurrentPanelType;
            MusicManager.Instance.ButtonClickAudio(1);
            UIManager.Instance.LevelSelectManagerInstance.OpenLevelSelectUI(worldId, levelId);
        }

        else
        {
            
            MusicManager.Instance.ButtonClickAudio(2);
           
        }
    }

    /// <summary>
    /// 显示分数或者星星
    /// </summary>
    public void DisplayScoreOrStarsDirectly(bool isDisplayStar)
    {
        // Sets a fixed pose with no animation: the parent is turned 180 degrees on Z and scaled to
        // 0.9 by 0.7, and then only one of the star group or the score is active.
        scoreParentTran.localRotation = Quaternion.Euler(new Vector3(0, 0, 180));
        scoreParentTran.localScale = new Vector3(0.9f, 0.7f, 0);
        if (isDisplayStar)
        {
            starsObj.SetActive(true);
            scoreText.gameObject.SetActive(false);
        }
        else
        {
            starsObj.SetActive(false);
            scoreText.gameObject.SetActive(true);
            scoreText.transform.localScale = new Vector3(1, -1, 1);
            scoreText.text = PlayerData.Instance.GetCurrentStageLevelScore(worldId, levelId).ToString();
        }
    }



    /// <summary>
    /// 显示分数或者星星
    /// </summary>
    public void DisplayScoreOrStars(bool isDisplayStar,float duration)
    {
        this.duration = duration;
        // An inactive score text is activated and filled first, because the fades below hide and
        // show stars and score by alpha alone and never toggle starsObj.
        if (!scoreText.gameObject.activeSelf)
        {
            scoreText.text = PlayerData.Instance.GetCurrentStageLevelScore(worldId, levelId).ToString();
            scoreText.gameObject.SetActive(true);
        }
        // Stars target: the stars go transparent, the score fades out over duration, and then
        // displayStarsCallBack fades the stars in, so a 0.4 duration takes 0.8 seconds in total.
        if (isDisplayStar)
        {
            for (int i = 0; i < starImages.Length; i++)
            {
                starImages[i].color = new Color32(255, 255, 255, 0);
            }
            scoreText.text = PlayerData.Instance.GetCurrentStageLevelScore(worldId, levelId).ToString();
            scoreText.color = new Color32(255, 255, 255, 255);
            scoreText.DOColor(new Color32(255, 255, 255, 0), duration).OnComplete(displayStarsCallBack);

        }
        else
        {
            scoreText.color = new Color32(255, 255, 255, 0);
            for (int i = 0; i < starImages.Length; i++)
            {
                starImages[i].color = new Color32(255, 255, 255, 255);
               // Only the last star's tween carries the callback, so displayScoreCallBack runs
               // once; with no star images it never runs and the score stays transparent.
               if(i == starImages.Length -1)
                {
                    starImages[i].DOColor(new Color32(255, 255, 255, 0), duration).OnComplete(displayScoreCallBack);

                }
                else
                {
                    starImages[i].DOColor(new Color32(255, 255, 255, 0), duration);
                }
            }
        }
    }

    private void displayScoreCallBack()
    {
        scoreText.DOColor(new Color32(255, 255, 255, 255), duration);
    }
    private void displayStarsCallBack()
    {
        for (int i = 0; i < starImages.Length; i++)
        {

            starImages[i].DOColor(new Color32(255, 255, 255, 255), duration);
        }
    }
    private void displayScoreOrStarsCallBack()
    {
        if (isDisplayStar)
        {
            starsObj.SetActive(true);
            scoreText.gameObject.SetActive(false);

        }
        else
        {
            starsObj.SetActive(false);
            scoreText.gameObject.SetActive(true);
            scoreText.transform.localScale = new Vector3(1, -1, 1);
            scoreText.text = PlayerData.Instance.GetCurrentStageLevelScore(worldId, levelId).ToString();
        }
        // Adds 90 degrees about the local X axis at a linear rate over the stored duration, after
        // choosing which side is active.
        Tweener tweener = scoreParentTran.DORotate(new Vector3(90f, 0, 0), duration, RotateMode.LocalAxisAdd);
        tweener.SetEase(Ease.Linear);
    }

    /// <summary>
    /// 总星星个数
    /// </summary>
    public int StarNum
    {
        get
        {
            return _starNum;
        }
        set
        {
            _starNum = value;
            // Always walks three slots, so starImages needs at least three entries; a value of 2
            // shows the first two stars, 0 or less hides all of them, and above 3 shows all three.
            for (int i = 0; i < 3; i++)
            {
                if (i < value)
                {
                    starImages[i].gameObject.SetActive(true);
                }
                else
                {
                    starImages[i].gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// 是否解锁
    /// </summary>
    public bool Locked
    {
        get
        {
            return _locked;
        }
        set
        {
            _locked = value;
            // A locked card shows the lock icon in place of its level number.
            if (_locked)
            {
                lockImg.gameObject.SetActive(true);
                levelText.gameObject.SetActive(false);
            }
            else
            {
                lockImg.gameObject.SetActive(false);
                levelText.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 显示星星
    /// </summary>
    public void DisplayStars(float rotateSpeed)
    {
        // Both coroutines are stopped before a new one starts, so two flips never set
        // scoreParentTran's angles in the same frame.
        if(scoreCoroutine!= null)
        {
            StopCoroutine(scoreCoroutine);
        }
        if(starCoroutine!= null)
        {
            StopCoroutine(starCoroutine);
        }
        starCoroutine = StartCoroutine(displayStarIEnumerator());
    }

    /// <summary>
    /// 显示分数
    /// </summary>
    public void DisplayScore(float rotateSpeed)
    {
        if (starCoroutine != null)
        {
            StopCoroutine(starCoroutine);
        }
        if (scoreCoroutine != null)
        {
            StopCoroutine(scoreCoroutine);
        }
        scoreCoroutine = StartCoroutine(displayScoreIEnumerator());
    }

    IEnumerator displayStarIEnumerator()
    {
        Vector3 originalVec = new Vector3(180, 0, 180);
        scoreParentTran.localEulerAngles = originalVec;
        Vector3 startVec = originalVec;
        // Steps X from 180 down to 0 by 15 each frame, which takes 12 frames whatever the frame
        // time; X reaches exactly 90 after six steps, the edge-on moment where the stars replace
        // the score.
        while (startVec.x > 0)
        {
            yield return null;
            startVec.x -= 15;
            scoreParentTran.localEulerAngles = startVec;
            if (startVec.x == 90)
            {
                starsObj.SetActive(true);
                scoreText.gameObject.SetActive(false);
            }
        }
        yield break;
    }

    IEnumerator displayScoreIEnumerator()
    {
        Vector3 originalVec = new Vector3(0, 0, 180);
        scoreParentTran.localEulerAngles = originalVec;
        Vector3 startVec = originalVec;
        // Mirror of the star flip: X rises from 0 to 180 in 12 frames, and at 90 the score
        // replaces the stars with a fresh value and its Y scale set to -1.
        while (startVec.x < 180)
        {
            yield return null;
            startVec.x += 15;
            scoreParentTran.localEulerAngles = startVec;
            if (startVec.x == 90)
            {
                starsObj.SetActive(false);
                scoreText.gameObject.SetActive(true);
                scoreText.text = PlayerData.Instance.GetCurrentStageLevelScore(worldId, levelId).ToString();
                scoreText.transform.localScale = new Vector3(1, -1, 1);
            }
        }
        Debug.LogError("End");
        yield break;
    }
}
