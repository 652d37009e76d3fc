/*
 * Tracks the state of one single-player level: it counts registered cans, keeps a real-time frame
 * delta across application pauses, and decides win or loss. Objects call RegisterObject and
 * UnregisterObject as they appear and leave. When the required can count reaches zero, Update sets
 * OverFlag and schedules victory, and balls still in play count as remaining and pop their scores.
 * Objects recorded with RecordCanObject report through NoticeGameOver. Once no balls are left and
 * every recorded object may end the game, failure is scheduled; otherwise a pending failure is
 * cancelled.
 */
using UnityEngine;
using System.Collections.Generic;


public class GameStatusSingleplayer : MonoBehaviour
{

	/// <summary>
	/// Set in Awake and cleared in OnDestroy, so it is null between levels.
	/// </summary>
	public static GameStatusSingleplayer instance;
	/// <summary>
	/// Number of registered cans flagged IsRequiredRegister that are still present; reaching zero
	/// wins the level.
	/// </summary>
	private int cansNo;
	public Transform StartPlatform;
    public GameObject shootPlane;

    /// <summary>
    /// Unscaled seconds between the last two Update calls. It is zero on the first update after the
    /// application pauses.
    /// </summary>
    public static float realtimeDelta;
    private double prevRealtime;
	private List<DynamicObject> registeredObjList;
	/// <summary>
	/// Created lazily by RecordCanObject; holds the objects whose reports decide failure.
	/// </summary>
	private List<DynamicObject> canObjList;
	private List<DynamicObject> unregisteredObjList;
	[HideInInspector]
	public int BallsThrown;
	[HideInInspector]
	public int LevelScore;
	[HideInInspector]
	public bool OverFlag;
	public float floorHeight;
	[HideInInspector]
	public Transform ParentTranByBallsGetScore;
	
	public int RemanentBalls {
		get{ return remanentBalls;}
		set{ remanentBalls = value;}
	}
	/// <summary>
	/// Balls counted as remaining after every required can is gone.
	/// </summary>
	private int remanentBalls;

	void Awake()
	{
		instance = this;
		// Ball.fingers is a static list shared across levels, so it is created only once.
		if (Ball.fingers == null)
			Ball.fingers = new List<int>();

		Time.timeScale = 1.0f;

		// creating empty GameObject to parent score GameObjects of hitted balls
		GameObject go = new GameObject("scoreOfBall");
		ParentTranByBallsGetScore = go.transform;
		
		cansNo = 0;
		LevelScore = 0;
		BallsThrown = 0;

		registeredObjList = new List<DynamicObject>();
		unregisteredObjList = new List<DynamicObject>();
		prevRealtime = Time.realtimeSinceStartup;
		realtimeDelta = 0;
	}

    void Update()
    {
        // Frees the finger ids of ended or cancelled touches from Ball.fingers.
        foreach (Touch touch in Input.touches)
        {
            if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                if (Ball.fingers.Contains(touch.fingerId))
                {
                    Ball.fingers.Remove(touch.fingerId);
                }
        }

        double now = Time.realtimeSinceStartup;
        // A negative prevRealtime is the pause marker set by OnApplicationPause, and it yields a
        // zero delta.
        if (prevRealtime >= 0)
        {
            realtimeDelta = (float)(now - prevRealtime);
        }
        else
        {
            realtimeDelta = 0;
        }
        prevRealtime = now;

		if(!OverFlag)
		{
			// The win check runs each frame until OverFlag is set. Once cansNo is zero, victory is
			// scheduled 1.8 seconds later.
			if(cansNo <= 0)
			{
				OverFlag = true;
				Invoke("levelWinInvoke", 1.8f);
			}
		}
	}

	void OnApplicationPause(bool is_paused)
	{
		if (!is_paused)
		{
            prevRealtime = Time.realtimeSinceStartup;
            realtimeDelta = 0;
		}
		else
		{
            prevRealtime = -1;
            realtimeDelta = 0;
		}
	}
	
	void OnDestroy()
	{
		// Drops any pending victory or failure call when the level object goes away.
		CancelInvoke();
		instance = null;
	}

	public void updateEndlessMultiplier()
	{
        // The multiplier grows by one, for example from 3 to 4, when exactly one ball was thrown;
        // otherwise it resets to 1.
        if (BallsThrown == 1)
            PlayerData.Instance.EndlessMultiplier = ++PlayerData.Instance.EndlessMultiplier;
        else
            PlayerData.Instance.EndlessMultiplier = 1;
	}

	public void AddScore(int val)
	{
		LevelScore += val;
	}

	public void RegisterObject(DynamicObject dynamicObject)
	{
		// The registered flag keeps an object from being listed or counted twice.
		if(dynamicObject.registered == false)
		{
			registeredObjList.Add(dynamicObject);
			dynamicObject.registered = true;

			if(dynamicObject.type == DynamicObjectType.Can 
			   || dynamicObject.type == DynamicObjectType.ExplosiveCan 
			   || dynamicObject.type == DynamicObjectType.BonusCan)
            {
                if(dynamicObject.IsRequiredRegister)
				    cansNo ++;
			}

			// A ball registered after every can is cleared pops its score at once and counts as
			// remaining, as UnregisterObject takes it off again.
			if (dynamicObject.type == DynamicObjectType.Ball && cansNo <= 0)
			{
				Ball ball = (Ball)dynamicObject;
				remanentBalls++;
				ball.PopupScore(1);
			}
		}
	}
    /// <summary>
    /// 记录可以影响游戏结束的对象
    /// </summary>
    /// <param name="obj"></param>
    public void RecordCanObject(DynamicObject obj) {
        if (canObjList == null)
        {
            canObjList = new List<DynamicObject>();
        }
        canObjList.Add(obj);
    }
    /// <summary>
    /// 删除游戏结束记录对象
    /// </summary>
    /// <param name="obj"></param>
    public void DeleteRecordCanObject(DynamicObject obj) {
        canObjList.Remove(obj);
    }
    /// <summary>
    /// 总记录器,如果每个对象都可以结束游戏,并且所有条件都满足,则判定游戏结束
    /// </summary>
    /// <param name="obj"></param>
    public void NoticeGameOver(DynamicObject obj)
    {
        if(canObjList.Contains(obj)){
            canObjList.Remove(obj);
            canObjList.Add(obj);
        }


        int numMayGameOver=0;
        // Failure is judged only once Main reports zero balls left.
        if (Main.instance.Balls == 0 )
        {

            for (int i = 0; i < canObjList.Count;i++ )
            {
                if(canObjList[i].IsMayGameOver){
                    numMayGameOver++;
                }
            }
            // With three recorded objects all reporting IsMayGameOver, failure is checked after
            // 1.8 s. If any one does not report it, a pending failure is cancelled.
            if (canObjList.Count == numMayGameOver)
            {
                CheckGameOver(1.8f);
            }
            else { 
                CancelGameOver();
            }
        }
    }
	
	public void UnregisterObject(DynamicObject dynamicObject)
	{
		// A leaving ball counts as thrown in Endless mode. After the win it also undoes the
		// remanentBalls increment it got earlier.
		if(dynamicObject.type == DynamicObjectType.Ball)
		{
			if (Game.Instance.CurrentMode == GameMode.Endless)
			{
				BallsThrown++;
			}

			if (cansNo <= 0)
				remanentBalls--;
		}
		
		if(dynamicObject.registered == true)
		{
			dynamicObject.registered = false;

			unregisteredObjList.Add(dynamicObject);
			registeredObjList.Remove(dynamicObject);

            if (dynamicObject.type == DynamicObjectType.Can 
			   || dynamicObject.type == DynamicObjectType.ExplosiveCan 
			   || dynamicObject.type == DynamicObjectType.BonusCan)
            {
                DeleteRecordCanObject(dynamicObject);
            }
            if (dynamicObject.type == DynamicObjectType.Can 
			   || dynamicObject.type == DynamicObjectType.ExplosiveCan 
			   || dynamicObject.type == DynamicObjectType.BonusCan)
            {


                // When the last required can leaves, each ball still registered pops its score,
                // staggered 0.3 s apart: 0.3, 0.6 and 0.9 s for three balls.
                if(dynamicObject.IsRequiredRegister){
                    cansNo--;
					if(cansNo <= 0)
					{
						float delay = .3f;
						foreach (DynamicObject ob in registeredObjList) 
						{
							if(ob.type == DynamicObjectType.Ball)
							{
								Ball ball = (Ball)ob;
								
								if(ball)
								{
									remanentBalls++;
									ball.PopupScore(delay);
									delay += .3f;
								}
							}
						}
					}

                }
			}

		}
	}
	
	public void CheckGameOver(float delayCheckTime)
	{
		// Schedules failure only with no balls left, cans still standing and the game not paused.
		if(Main.instance.Balls <= 0 && instance.cansNo > 0 && Main.instance.IsPause==false)
		{
			Invoke("levelFailInvoke",delayCheckTime);
		}
	}

	public void CancelGameOver(){
		// Cancels only a pending failure and leaves a scheduled victory untouched.
		if (this.IsInvoking ("levelFailInvoke"))
		{
			this.CancelInvoke("levelFailInvoke");
		}
	
	}

	void levelWinInvoke()
	{
		ResultAccounts.instanse.ShowVictory();
		LevelManager.Instance.RefreshUnlockedPragress();
	}

	void levelFailInvoke()
	{
		// OverFlag stops a failure from being shown once the level is already over.
		if (OverFlag)
			return;

		OverFlag = true;
		ResultAccounts.instanse.ShowFail();
	}
}
