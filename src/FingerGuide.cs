/*
 * Runs the tutorial finger in the first level: a flag-triggered coroutine sweeps a finger along an
 * arrow, fades both out, waits, then re-arms the flag so the cycle repeats. The static flags are
 * shared with other code; setting IsShowFingerGuide starts a cycle, and clearing EnableFingerGride
 * stops later cycles.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 这是新手引导关卡时，用来显示引导手指的脚本
/// </summary>
public class FingerGuide : MonoBehaviour
{
    /// <summary>
    /// 是否开启手指引导
    /// </summary>
    /// <value><c>true</c> if enable finger gride; otherwise, <c>false</c>.</value>
    public static bool EnableFingerGride=true;

    public static FingerGuide Instance;

    [SerializeField]
    private GameObject root;
    [SerializeField]
    private Image arrowImg;
    [SerializeField]
    private Image fingerImg;
    [SerializeField]
    private Transform startPoint;
    [SerializeField]
    private Transform endPoint;

    private Color originalColorForArrowImg;
    private Color originalColorForFingerImg;

    private Coroutine coroutine;

    /// <summary>
    /// 标识当前是否该显示引导手指
    /// </summary>
    public static bool IsShowFingerGuide = false;

	void Awake ()
	{
	    Instance = this;
	}
	
    void Start()
    {
        // Colours are captured once so each cycle can restore full opacity after the previous fade
        // left alpha at or below zero.
        originalColorForArrowImg = arrowImg.color;
        originalColorForFingerImg = fingerImg.color;
    }

    void Update()
    {
        // Only the scene named level1-1 runs the guide; in other scenes the flags are left
        // untouched.
        if (!Application.loadedLevelName.Equals("level1-1")) return;

        if (IsShowFingerGuide && EnableFingerGride)
        {
            // Cleared first so the same request does not start a second coroutine on the next
            // frame.
            IsShowFingerGuide = false;

            if (coroutine != null)
            {
                StopCoroutine(coroutine);
                coroutine = StartCoroutine(showFingerGuide());
            }
            else
            {
                coroutine = StartCoroutine(showFingerGuide());
            }
        }
    }

    /// <summary>
    /// 在新手玩第一关的时候，玩家的手指按下，这里隐藏引导，代码中如果调用到这个方法，相当于通知新手引导系统，用户按下手指
    /// </summary>
    public void CloseFingerGuide()
    {
        // A cycle already running still finishes its animation, but at its end it does not set
        // IsShowFingerGuide again.
        EnableFingerGride = false;
    }

    private IEnumerator showFingerGuide()
    {
        if (!root.activeSelf)
        {
            root.gameObject.SetActive(true);
        }
        arrowImg.color = originalColorForArrowImg;
        fingerImg.color = originalColorForFingerImg;

        float currentPhase = 0;

        //现实
        while (currentPhase < 1)
        {
            // Advances per frame, not per second: 21 frames reach 1.0395, so on the last frame the
            // finger sits slightly past endPoint.
            currentPhase += 0.0495f;
            arrowImg.fillAmount = currentPhase;
            fingerImg.transform.position = startPoint.position + (endPoint.position - startPoint.position)*currentPhase;
            yield return 0;
        }

        //消失
        currentPhase = 1;
        arrowImg.fillAmount = currentPhase;

        float alpha = 1;
        while (alpha > 0)
        {
            // Alpha holds near 1 for about 100 frames (0.005 / 0.00005), then fades out over about
            // 101 more frames at 0.0099 each.
            if (alpha > 0.995f)
            {
                alpha -= 0.00005f;
            }
            else
            {
                alpha -= 0.0099f;
            }
            Color arrowColor= arrowImg.color;
            arrowColor.a = alpha;
            arrowImg.color = arrowColor;
            Color fingerColor = fingerImg.color;
            fingerColor.a = alpha;
            fingerImg.color = fingerColor;
            yield return 0;
        }
        if (root.activeSelf)
        {
            root.gameObject.SetActive(false);
        }
        //1秒后引导手指开始显示
        float remaining = 1;
        // Counts 200 frames (1 / 0.005), so the real pause length depends on the frame rate.
        while (remaining > 0)
        {
            remaining -= 0.005f;
            yield return 0;
        }
        if (EnableFingerGride)
        {
            IsShowFingerGuide = true; 
        }
    }
}
