/*
 * Spawns and tracks the player's balls for a level and handles the Escape key. Start sets the ball
 * count, using the saved remainder in Endless mode, and spawns that many balls. BonusBall adds one
 * more ball, picking its spawn point by raycasting for balls already near the spawn row.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(AddScoreForWoodBlock))]
public class Main : MonoBehaviour
{
	public static Main instance;
	/// <summary>
	/// CreateBalls also uses this count as an index into ballSpawnPointTransList, so it must not
	/// exceed the list's length.
	/// </summary>
	public int Balls = 3;
	[HideInInspector]
	public bool IsPause;
	[SerializeField]
	private Ball ballPrefabs;
	[SerializeField]
	private Vector3 ballSpawnForceDir;
	[SerializeField]
	private float ballSpawnForce;
	[SerializeField]
	private List<Transform> ballSpawnPointTransList;

	[HideInInspector]
	public bool isPowerBall;
	void Awake()
	{
		instance=this;

	}

	void Start()
	{
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        // Outside Endless mode, with a saved count of 0, or on level 1, Balls keeps its Inspector
        // value.
        if (Game.Instance.CurrentMode == GameMode.Endless && PlayerData.Instance.RemainBalls != 0 &&
            PlayerData.Instance.CurrentSelectedLevel != 1)
        {
            Balls = PlayerData.Instance.RemainBalls;
        }

		CreateBalls();
	}

	void Update()
	{
        if (Input.GetKeyDown(KeyCode.Escape))
		{
            // After game over, Escape returns to the main UI, but not while the animation lock or
            // the pay UI is active.
            if (ResultAccounts.instanse.isGameOver)
            { if (!ResultAccounts.instanse.AnimationLock && !ResultAccounts.instanse.isShowPayUI)
				{
                    Debug.LogError("isGameOver -- GoBackMainUI");
                    ResultAccounts.instanse.GoBackMainUI();
				}			
			}
            else
            { if (!ResultAccounts.instanse.isShowPayUI)
                {
                    // With the pause UI open, Escape closes it; time resumes only if the game was
                    // not paused through IsPause.
                    if (ResultAccounts.instanse.isShowPauseUI && !ResultAccounts.instanse.AnimationLock)
					{
                        Debug.LogError("isNotGameOver -- GoBackMainUI");
                        ResultAccounts.instanse.LevelSelectInstance.CloseLevelSelectUI();
                        ResultAccounts.instanse.isShowPauseUI = false;
						if(!IsPause)
                        Time.timeScale = 1;
					}else{
						// Otherwise Escape pauses a running game, and resumes when the game is
						// already paused or over.
						if(!IsPause && !GameStatusSingleplayer.instance.OverFlag)
                        ResultAccounts.instanse.Pause();
						else
                        ResultAccounts.instanse.Play();
					}
				 }
			}
		}
	}

	//产生球，传入产生的个数
	public void CreateBalls()
	{
		for (int i = 0; i < Balls; i++)
		{
			Ball ball = GameObject.Instantiate(ballPrefabs);
			ball.transform.position = ballSpawnPointTransList[i].position;
			ball.transform.localRotation = Quaternion.identity;
			ball.transform.localScale = Vector3.one * 0.9f;
			Rigidbody rigidbody = ball.gameObject.GetComponent<Rigidbody>();
			rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
			// The direction is normalised, so ballSpawnForce alone sets how hard each ball is
			// pushed.
			if (ball.GetComponent<Rigidbody>())
				ball.GetComponent<Rigidbody>().AddForce(ballSpawnForceDir.normalized * ballSpawnForce);
		}
	}

	//球加1
	public void BonusBall()
	{
		// Lowers BallsThrown by one and adds the ball before calling CancelGameOver.
		GameStatusSingleplayer.instance.BallsThrown--;
		addOneBall ();
		GameStatusSingleplayer.instance.CancelGameOver ();
	}

	private void addOneBall()
	{
		Vector3 ballspawnpoint = ballSpawnPointTransList [4].position;
		Vector3 rayStart = ballSpawnPointTransList [4].position;
		Vector3 rayEnd = new Vector3 (-0.495f, -0.101f, -18.56f);
		float ballRadius = 0.55f;
		RaycastHit hit;
		// Casts from spawn point 4 toward a fixed world point, hitting only the Balls layer within
		// that segment's length.
		if (Physics.Raycast (rayStart, (rayEnd-rayStart).normalized, out hit , Vector3.Distance(rayStart,rayEnd), 1 << LayerMask.NameToLayer ("Balls"))) {
			// Compares the hit ball's left edge (centre x minus 0.55) against points 3, 2, 1 and 0
			// in turn; for example, an edge between points 2 and 1 spawns the ball at point 2. An
			// edge exactly on a point's x fails every strict test and falls through to point 0.
			if (hit.collider.transform.position.x-ballRadius < ballSpawnPointTransList[3].position.x)
			{
				ballspawnpoint = ballSpawnPointTransList [4].position;
			}else{
				if(hit.collider.transform.position.x-ballRadius > ballSpawnPointTransList[3].position.x && 
				   hit.collider.transform.position.x-ballRadius < ballSpawnPointTransList[2].position.x){
					ballspawnpoint = ballSpawnPointTransList [3].position;
				}else{
					if(hit.collider.transform.position.x-ballRadius > ballSpawnPointTransList[2].position.x && 
					   hit.collider.transform.position.x-ballRadius < ballSpawnPointTransList[1].position.x){
						ballspawnpoint = ballSpawnPointTransList [2].position;
					}else{
						if(hit.collider.transform.position.x-ballRadius > ballSpawnPointTransList[1].position.x && 
						   hit.collider.transform.position.x-ballRadius < ballSpawnPointTransList[0].position.x){
							ballspawnpoint = ballSpawnPointTransList [1].position;
						}else{
							ballspawnpoint = ballSpawnPointTransList [0].position;
							Debug.LogWarning("Else");
						}
					}
				}
			}
		}else{
			// With no ball on the ray, the new ball spawns at point 0.
			ballspawnpoint = ballSpawnPointTransList [0].position;
		}
		Debug.Log ("产生球1");
				// Balls counts the extra ball, and buying props is allowed again through the pay
				// function.
				Balls ++;
				ResultAccounts.instanse.PayFunctionInstance.IsAllowBuyProp = true;
				Ball ball = GameObject.Instantiate (ballPrefabs);

                ball.transform.position = ballspawnpoint;
				ball.transform.localScale = Vector3.one * 0.9f;
				Rigidbody rigidbody = ball.gameObject.GetComponent<Rigidbody>();
				rigidbody.constraints = RigidbodyConstraints.FreezePositionZ;
				if (ball && ball.GetComponent<Rigidbody>())
					ball.GetComponent<Rigidbody>().AddForce(ballSpawnForceDir.normalized * ballSpawnForce);
		
	}
}
