/*
 * Plays background music on the attached AudioSource and one-shot sound effects through
 * AudioSource.PlayClipAtPoint, following the mute and background-music settings in PlayerData.
 * Awake publishes the static Instance and caches the AudioSource, so other objects can call it
 * from their Start. Effect types with several clips pick one at random, and win and fail layer a
 * base clip under a random variant.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MusicManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the last MusicManager to wake is the one every caller uses.
    /// </summary>
    public static MusicManager Instance;

    #region 音乐类型
    /// <summary>
    /// 背景音乐
    /// </summary>
    [SerializeField, Header("[BackgroundAudio]")]
    private AudioClip[] backgroundAudioArray;

    /// <summary>
    /// 按钮音乐
    /// </summary>
    [SerializeField, Header("[ButtonAudio]")]
    private AudioClip[] buttonAudioArray;

    /// <summary>
    /// 撞击音量
    /// </summary>
    public static float ImpactVolumeMin = 0.7f;
    public static float ImpactVolumeMax = 0.8f;
    public static float ImpactPitchMin = 0.6f;
    public static float ImpactPitchMax = 1.0f;
    public static float ImpactVolume = 0.3f;

    /// <summary>
    /// 胜利音乐
    /// </summary>
    [SerializeField, Header("[WinAudio]")]
    private AudioClip[] winAudioArray;

    [SerializeField]
    private AudioClip winAudioBase;


    /// <summary>
    /// 失败音乐
    /// </summary>
    [SerializeField, Header("[FailAudio]")]
    private AudioClip[] failAudioArray;

    [SerializeField]
    private AudioClip failAudioBase;

    /// <summary>
    /// 额外球音乐
    /// </summary>
    [SerializeField, Header("[BonusBall]")]
    private AudioClip bonusBallAudio;

    /// <summary>
    /// 发射球音乐
    /// </summary>
    [Header("[ThrowBallAudios]")]
    [SerializeField]
    private List<AudioClip> throwBallAudioList;

    /// <summary>
    /// 球击打声音
    /// </summary>
    [Header("[ThrowBallAudios]")]
    [SerializeField]
    private List<AudioClip> ballHitAudioList;

    /// <summary>
    /// 球击打金属的声音
    /// </summary>
    [Header("[ThrowBallAudios]")]
    [SerializeField]
    private List<AudioClip> ballHitMetalAudioList;


    #endregion


    private AudioSource audioSource;
    // One generator for every call, so calls within the same clock tick still pick their own
    // clip.
    private static System.Random clipRandom = new System.Random();

    /// <summary>
    /// 背景音乐播放
    /// </summary>
    float backgroundAudioVolume = 1f;

    /// <summary>
    /// 按钮音乐播放
    /// </summary>
    float buttonAudioVolume = 0.3f;

    void Awake()
    {
        Instance = this;
        audioSource = this.GetComponent<AudioSource>();
    }

    void Start()
    {
        // Play checks IsMute as well, so a muted player hears no background music even when it is
        // enabled.
        if (!PlayerData.Instance.IsCancelBGAudio)
            Play(0);
        else
        {
            Pause();
        }
    }
    
    //背景音乐
    public void Play(int idx)
    {
        if (!PlayerData.Instance.IsMute && !PlayerData.Instance.IsCancelBGAudio)
        {
            // idx must be a valid index into backgroundAudioArray.
            audioSource.clip = backgroundAudioArray[idx];
            audioSource.volume = backgroundAudioVolume;
            audioSource.Play();
        }
    }
    
    public void Pause()
    {
        audioSource.Pause();
    }

    public void PlayClip(AudioType type, Vector3 pos)
    {

        if (PlayerData.Instance.IsMute)
            return;

        AudioClip clip = null;
        switch (type)
        {
            case AudioType.Win:
                // Next's upper bound is exclusive, so any clip in the array can be picked; an
                // empty array makes Next return 0 and the indexing throw.
                clip = winAudioArray[clipRandom.Next(0, winAudioArray.Length)];
                // The base clip starts here and the random variant starts at the same point below,
                // so the two play together.
                AudioSource.PlayClipAtPoint(winAudioBase, pos, buttonAudioVolume);
                break;
            case AudioType.Fail:
                clip = failAudioArray[clipRandom.Next(0, failAudioArray.Length)];
                AudioSource.PlayClipAtPoint(failAudioBase, pos, buttonAudioVolume);
                break;
            case AudioType.BonusBall:
                clip = bonusBallAudio;
                break;
            case AudioType.ThrowBall:
                clip = throwBallAudioList[clipRandom.Next(0, throwBallAudioList.Count)];
                break;
            case AudioType.BallHit:
                clip = ballHitAudioList[clipRandom.Next(0, ballHitAudioList.Count)];
                break;
            case AudioType.BallHitMetal:
                clip = ballHitMetalAudioList[clipRandom.Next(0, ballHitMetalAudioList.Count)];
                break;
            default:
                Debug.LogError("Bug: clip为空");
                break;
        }
        if (PlayerData.Instance.IsMute)
            return;
        // Every effect plays at buttonAudioVolume, 0.3, with no per-type level.
        AudioSource.PlayClipAtPoint(clip, pos, buttonAudioVolume);
    }


    
    /// <summary>
    /// The click sound plays at world origin, and action runs right after it, whether or not the
    /// player is muted.
    /// </summary>
    public void ButtonClickAudio(int idx, Action action = null, float delayTime = 1)
    {
        if (!PlayerData.Instance.IsMute)
        {
            AudioSource.PlayClipAtPoint(buttonAudioArray[idx], Vector3.zero, buttonAudioVolume);
            if (action != null)
            {
                action();
            }
        }
        else
        {
            if (action != null)
            {
                action();
            }
        }
    }

    /// <summary>
    /// Waits waitTime seconds of scaled time before running action, so it does not finish while
    /// Time.timeScale is 0.
    /// </summary>
    System.Collections.IEnumerator delayCallIEnumerator(float waitTime, Action action, float delayTime)
    {
        delayTime = 1f;
        yield return new WaitForSeconds(waitTime * delayTime);
        action();
    }
}
