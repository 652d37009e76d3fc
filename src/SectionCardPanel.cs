/*
 * Fills one stage's summary panel and wires its endless-mode button. SetCurrentStageInfo takes the
 * unlock flags and the current stage totals from its caller, adds its own star count from
 * PlayerData, and sets the texts and the button handler. UnLockLevel and UnLockEndless open
 * purchase dialogs through UIManager's InformUI once the last level of the relevant stage has
 * stars.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using System.Linq;
using System;

/// <summary>
/// 进入相应的大关卡界面
/// </summary>
public class SectionCardPanel : MonoBehaviour {
	/// <summary>
	/// 当前关卡
	/// </summary>
	public int CurrentStage;
	/// <summary>
	/// 当前的大关卡按钮
	/// </summary>
	public Button Btn;

	/// <summary>
	/// 可进入按钮图片
	/// </summary>
	public Image UnlockImgForBtn;
	/// <summary>
	/// 锁定按钮图片
	/// </summary>
	public Image LockImgFroBtn;
	/// <summary>
	/// 当前关卡锁住的图片
	/// </summary>
	public Image CurrentStageLockImg;
	/// <summary>
	/// 当前关卡总分数
	/// </summary>
	public Text CurrentStageTotalScoresText;
	/// <summary>
	/// 当前关卡总星星
	/// </summary>
	public Text CurrentStageTotalStarsText;

    [Header("EndlessModeUnlock")]
	/// <summary>
	/// 无尽模式解锁对象
	/// </summary>
	public GameObject EndlessModeUnlockObj;
	/// <summary>
	/// 当前关卡最高总纪录
	/// </summary>
	public Text CurrentStageHighestRecordText;

    [Header("EndlessModeLock")]
    /// <summary>
    /// 无尽模式上锁对象
    /// </summary>
    public GameObject EndlessModeLockObj;
	/// <summary>
	/// 解锁当前关卡，需要星星总和
	/// </summary>
	public Text CurrentStageNeedStarsText;
	/// <summary>
	/// 解锁当前关卡，需要的星星个数
	/// </summary>
	public Text CurrentStageStarsText;

	/// <summary>
	/// 设置当前大关卡的信息
	/// </summary>
	public void SetCurrentStageInfo (bool unlockCurrentStage, bool unlockEndlessMode, int csTotalScores, int csTotalStars) {
		CurrentStageLockImg.gameObject.SetActive (!unlockCurrentStage);
		EndlessModeUnlockObj.SetActive (unlockEndlessMode);
        EndlessModeLockObj.SetActive(!unlockEndlessMode);
		// Sums stars over all three stages and levels 1 to 20, not only CurrentStage; this grand
		// total is what the unlock requirement below is compared against.
		int stageStars = 0;
		for (int i = 0; i < 20; i++)
		{
			for (int j = 1; j <= 3; j++)
			{
				int stars = PlayerData.Instance.GetCurrentStageAndLevelStars (j, i + 1);
				stageStars = stageStars + stars;
			}
		
		}

		if (unlockEndlessMode == true)
		{
			Btn.image = UnlockImgForBtn;
			LButton levelBtn = this.Btn.gameObject.AddMissingComponent<LButton> ();
			levelBtn.Range = 10f; //设置可点击范围
			// The handler list is cleared before adding, so calling this again replaces the click
			// action instead of stacking another.
			levelBtn.edList.Clear ();
			levelBtn.edList.Add (new EventDelegate (() => {
				Game.Instance.CurrentUIPanelType = MainUI.Instance.CurrentPanelType;
				Debug.LogError ("进入无尽模式");
				MusicManager.Instance.ButtonClickAudio (0);
				// Endless mode always starts from level 1 of this panel's stage and goes through
				// the loading scene, which is loaded asynchronously.
				Game.Instance.CurrentMode = GameMode.Endless;
				PlayerData.Instance.CurrentSelectedStage = CurrentStage;
				PlayerData.Instance.CurrentSelectedLevel = 1;
				Game.Instance.IsEnterUIScene = false;
				Application.LoadLevelAsync ("loading");
			}));
		}
		else
		{
			Btn.image = LockImgFroBtn;
			LButton levelBtn = this.Btn.gameObject.AddMissingComponent<LButton> ();
			levelBtn.Range = 10f; //设置可点击范围
			levelBtn.edList.Clear ();
			levelBtn.edList.Add (new EventDelegate (() => {
				Debug.LogError ("--5555---");
			}));
		}
        
		CurrentStageTotalScoresText.text = string.Format("分数 : {0}", csTotalScores);
		// 60 is 20 levels times 3 stars.
		CurrentStageTotalStarsText.text = string.Format("{0}/60", csTotalStars);
		CurrentStageHighestRecordText.text = string.Format("最高纪录： {0}", PlayerData.Instance.GetCurrentStageHighestRecord (CurrentStage).ToString ());
		CurrentStageNeedStarsText.text = string.Format("{0}/60", csTotalStars);
		// Stars still needed for the next unlock, clamped at 0: a requirement of 40 with 25 stars
		// earned shows 15, while 50 earned shows 0. CurrentStage is 1-based, so it is shifted to
		// index PassStarsArray from 0.
		int starsCount = StageConfig.Instance.PassStarsArray [CurrentStage - 1] - stageStars;
		CurrentStageStarsText.text = string.Format("{0}", starsCount <= 0 ? 0 : starsCount);
	}

	/// <summary>
	/// 解锁下一关卡
	/// </summary>
	public void UnLockLevel()
	{
		// The previous stage counts as finished once its level 20 holds at least one star.
		if (PlayerData.Instance.GetCurrentStageAndLevelStars (CurrentStage - 1, 20) > 0) 
		{
			string game = "游戏名称：全金属打击";
			string prop = "道具名称：解锁关卡";
			string price = "道具价格：10元";
			StringBuilder strInfo = new StringBuilder ();
			strInfo.Append (game + "\n" + prop + "\n" + price);
			UIManager.Instance.InformUIInstance.OpenBuyInformUI (UIInformType.UnLockLevel,strInfo.ToString());
		} 
		else 
		{
			UIManager.Instance.InformUIInstance.ShowInformUIMessage ("请完成前面关卡", 3);
		}
	}

	/// <summary>
	/// 解锁无尽模式
	/// </summary>
	public void UnLockEndless()
	{
		// Nothing happens until this stage's level 20 has a star.
		if (PlayerData.Instance.GetCurrentStageAndLevelStars (CurrentStage, 20) == 0) 
		{
			return;
		}
		string game = "游戏名称：全金属打击";
		string prop = "道具名称：解锁无尽关卡";
		string price = "道具价格：10元";
		StringBuilder strInfo = new StringBuilder ();
		strInfo.Append (game + "\n" + prop + "\n" + price);
		// Only stages 1 to 3 map to a purchase type; any other CurrentStage builds the text and
		// opens nothing.
		switch (CurrentStage) 
		{
		case 1:
			UIManager.Instance.InformUIInstance.OpenBuyInformUI (UIInformType.UnLockEndless1, strInfo.ToString ());
			break;
		case 2:
			UIManager.Instance.InformUIInstance.OpenBuyInformUI (UIInformType.UnLockEndless2, strInfo.ToString ());
			break;
		case 3:
			UIManager.Instance.InformUIInstance.OpenBuyInformUI (UIInformType.UnLockEndless3, strInfo.ToString ());
			break;
		default:
			break;
		}
	}
}
