/*
 * Settings panel with two audio toggles and the player's overall score and star totals. Start
 * shows the saved IsMute and IsCancelBGAudio flags through the two button sprites and then fills
 * the totals once, so the totals do not refresh while the panel stays open.
 */
using UnityEngine;
using UnityEngine.UI;

public class SettingPanel : MonoBehaviour
{

    public Image Music;
    public Image MusicEffect;
    public Sprite MusicOn;
    public Sprite MusicOff;
    public Sprite MusicEffectOn;
    public Sprite MusicEffectOff;

    /// <summary>
    /// 总分数
    /// </summary>
    public Text TotalScores;

    /// <summary>
    /// 总星星数
    /// </summary>
    public Text TotalStars;
    void Start()
    {

        //设置背景音乐开启
        if (PlayerData.Instance.IsMute)
        {
            Music.sprite = MusicOff;
        }
        else
        {
            Music.sprite = MusicOn;
        }
        //设置背景音乐关闭,默认是开启
        if (PlayerData.Instance.IsCancelBGAudio)
        {
            MusicEffect.sprite = MusicEffectOff;
        }
        else
        {
            MusicEffect.sprite = MusicEffectOn;
        }
        Setting();
    }

    /// <summary>
    /// Each toggle flips its saved flag first and then acts on the new value; turning sound back on
    /// plays the click sound and restarts track 0.
    /// </summary>
    public void Mute()
    {
        PlayerData.Instance.IsMute = !PlayerData.Instance.IsMute;
        if (PlayerData.Instance.IsMute == true)
        {
            MusicManager.Instance.Pause();
            Music.sprite = MusicOff;
        }
        else
        {
            MusicManager.Instance.ButtonClickAudio(0);
            MusicManager.Instance.Play(0);
            Music.sprite = MusicOn;
        }
    }

    /// <summary>
    /// Drives the same MusicManager pause and play as Mute, but stores IsCancelBGAudio and swaps
    /// the MusicEffect image.
    /// </summary>
    public void BGAudio()
    {
        PlayerData.Instance.IsCancelBGAudio = !PlayerData.Instance.IsCancelBGAudio;
        if (PlayerData.Instance.IsCancelBGAudio == true)
        {
            MusicManager.Instance.Pause();
            MusicEffect.sprite = MusicEffectOff;
        }
        else
        {
            MusicManager.Instance.ButtonClickAudio(0);
            MusicManager.Instance.Play(0);
            MusicEffect.sprite = MusicEffectOn;
        }
    }

    private void Setting()
    {
        int totalScores = 0;
        int totalStars = 0;
        // Covers stages 1 to 3 and levels 1 to 20, which is 60 entries each for score and stars.
        for (int j = 0; j < 20; j++)
        {
            for (int i = 1; i <= 3; i++)
            {
                int scores = PlayerData.Instance.GetCurrentStageLevelScore(i, j + 1);
                totalScores += scores;
                int stars = PlayerData.Instance.GetCurrentStageAndLevelStars(i, j + 1);
                totalStars += stars;
            }
        }
        TotalScores.text = string.Format("{0}", totalScores);
        TotalStars.text = string.Format("{0}", totalStars);
    }
}
