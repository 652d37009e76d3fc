/*
 * Keeps cross-scene state in one persistent Game object reached through Instance. If none exists
 * yet, Instance builds a kept GameObject with Game and two reporter components; a Game placed in a
 * scene goes through Awake instead, which gives way to one already kept. Both routes call
 * initGameData, which seeds starting player values only while PlayerData reports a first run.
 */
using UnityEngine;

/// <summary>
/// Game.
/// 游戏:单例,“跨场景”共享数据
/// </summary>
public class Game : MonoBehaviour
{
	private static Game instance;
	public GameMode CurrentMode = GameMode.Normal;

    private int availableBalls;

    [HideInInspector]
    public bool OverLoading = false;

    [HideInInspector]
    public bool IsLogin = false;

    [HideInInspector]
    public UIPanelType CurrentUIPanelType = UIPanelType.HomeUI;

    //Good要跳到的stage
    public int NextSceneStage = 0;

    //关卡内部的vip模式场景用到的
    public int NextSceneLevel = 0;

    public bool IsEnterUIScene = false;

    public bool IsBuyGift = false;//判断是否点击礼包界面

    public static Game Instance
	{
		get
		{
			if(instance == null)
			{
				// Adding Game here runs its Awake at once, so instance, frame rate and screen
				// timeout are already set before GetComponent below.
				GameObject obj = new GameObject("Game(Clone)", typeof(Game));
				DontDestroyOnLoad(obj);
				
				instance = obj.GetComponent<Game>();

                // 报错组件
                obj.AddComponent<ReporterMessageReceiver>();
                obj.AddComponent<Reporter>();

                //实例化游戏数据，负责运行时数据的本地化
                initGameData();
			}
			return instance;
		}
	}

	void Awake()
	{
		// A Game placed in a scene that is loaded again gives way to the kept one, with its
		// cross-scene data.
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;

        //设置画面帧率
        Application.targetFrameRate = 60;

        //保持屏幕常亮
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

		DontDestroyOnLoad(gameObject);
		
		//实例化游戏数据，负责运行时数据的本地化
		initGameData();
    }

    /// <summary>
    /// 可发射小球数量
    /// </summary>
    public int AvailableBalls {
        get
        {
            return availableBalls;
        }
        set
        {
            availableBalls = value;
        }
    }

	//负责游戏本地数据缓存，提高访问速度
	private static void initGameData()
    {
        //第一次进游戏
        if(PlayerData.Instance.IsAccessGameFirst)
        {
            // Clearing the flag first keeps later calls, such as the one from Awake, from
            // resetting stamina, diamonds, gold and unlock progress.
            PlayerData.Instance.IsAccessGameFirst = false;
            //设置能量初始数据
            PlayerData.Instance.Stamina = 50;
            //设置钻石初始数据
            PlayerData.Instance.Diamond = 50;
            //设置金币初始数据
            PlayerData.Instance.Gold = 100;
            //设置关数解锁到1-1
            PlayerData.Instance.UnlockStage = 1;
            PlayerData.Instance.UnlockLevel = 1;
        }
	}
}
