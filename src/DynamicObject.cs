/*
 * Base behaviour for scoreable physics props such as cans, destructibles and balls. Start caches
 * the transform and rigidbody, registers with the single-player game status and prepares collision
 * audio. Each Update then checks the object's height. A registered object falling below
 * unregisterHeight pays its pending BaseScore as a popup plus status score and unregisters. While
 * no balls remain, can types report to the status whether their rotation has settled.
 */
using UnityEngine;
using System.Collections.Generic;

public class DynamicObject : MonoBehaviour
{
    public CustomAudioSourceData collisionAudio;

	[HideInInspector]
	public bool freezed = false;

	[HideInInspector]
	public List<Ball> ballsHit;
	bool hitOnWall = false;

	[HideInInspector]
	public bool isLaunched = false;
	public DynamicObjectType type = DynamicObjectType.Can;

	[HideInInspector]
	public GameObject scorePopup;

	public int BaseScore = 0;

	[HideInInspector]
	public int score2x = 0;		// passed to TrashCan

	public int onHitScore = 0;	// bonus given on hit

	[HideInInspector]
	public bool registered = false;

	[HideInInspector]
	public bool IsMayGameOver = false;

	[HideInInspector]
	public Transform MTran;

	[HideInInspector]
	public Rigidbody MRigidbody;

	public bool IsRequiredRegister;

    /// <summary>
    /// Rotation snapshots for the initial rotation, this frame and the last one that changed, used
    /// to judge whether a can has stopped moving once balls run out.
    /// </summary>
    private Quaternion initRotateValue;
    private Quaternion currentRotateValue;
    private Quaternion lastRotateValue;
    private GameObject popup;
    private GameObject ExtralFather;
    private float pausedAudioTime = -1f;

    public float unregisterHeight = -0.2f;
	protected virtual void Start()
	{
		MTran = this.transform;
		MRigidbody = this.GetComponent<Rigidbody>();
	    initRotateValue = MTran.localRotation;
        currentRotateValue = MTran.localRotation;
        lastRotateValue = MTran.localRotation;
		ballsHit = new List<Ball>();
		pausedAudioTime = -1;
		// score2x keeps a copy of the starting score for TrashCan, which pays it separately from
		// BaseScore.
		score2x = BaseScore;

		registered = false;
		register();

        // An AudioSource is added only when there are clips to play; whether one exists also
        // decides which sound path OnCollisionEnter takes.
        if (!this.GetComponent<AudioSource>() && collisionAudio != null && collisionAudio.audioClips.Length > 0)
            this.gameObject.AddComponent<AudioSource>();

        if (collisionAudio != null)
            collisionAudio.Init(this.GetComponent<AudioSource>());
    }

    protected virtual void Update()
    {
        CheckPosition();
    }

    protected virtual void OnCollisionEnter(Collision collision)
    {
		if (collision.gameObject.CompareTag(DynamicObjectTag.ball.ToString()))
		{
			var ball = collision.gameObject.GetComponent<Ball>();

			if (ball && !ballsHit.Contains(ball))
			{
				ballsHit.Add(ball);
			}

			if (onHitScore != 0)
			{
				// The on-hit bonus is paid through addScore by swapping it into BaseScore and
				// restoring afterwards. For example, BaseScore 10 and onHitScore 5 pay 5, leave
				// BaseScore at 10 and clear onHitScore so it pays only once.
				var savedScore = BaseScore;
				BaseScore = onHitScore;
				addScore(MTran.position);
				onHitScore = 0;
				BaseScore = savedScore;
			}

            // Objects without their own AudioSource play the destroy sound on hard ball hits
            // instead.
            if (!this.GetComponent<AudioSource>())
            {
                if (collision.relativeVelocity.magnitude > 10)
                {
                    PlayDestroySfx();
                }
            }
		}

        // Any collision with relative speed above 10 calls the collision sound hook, which is
        // empty here and can be overridden.
        if (collision.relativeVelocity.magnitude > 10)
        {
            PlayCollisionSfx();
        }
    }


    protected virtual void OnDestroy()
    {
        // Passing true marks this as teardown, so Unregister spawns no toxic effect.
        if (GameStatusSingleplayer.instance)
        {
            Unregister(true);
        }
    }

	public void AddScore()
	{
		if (GameStatusSingleplayer.instance)
		{
			var position = MTran.position;

			// Zeroing y and z puts every score popup on one line, whatever the object's height or
			// depth.
			position.y = 0f;
			position.z = 0f;
			addScore(position);
		}
	}

	private void addScore(Vector3 position)
	{
        // In Endless mode the pending score is replaced by the player's multiplier before any
        // other check.
        if (Game.Instance.CurrentMode == GameMode.Endless)
        {
            BaseScore = PlayerData.Instance.EndlessMultiplier;
        }

		if (registered)
		{
			if (BaseScore != 0)
			{
				if (GameStatusSingleplayer.instance)
				{
					if(BaseScore != -3000)
                        scorePopup = LevelSpawner.instance.SpawnObject(LevelSpawner.instance.AddScoreEffectForCan, position, Quaternion.identity);

					if (null != scorePopup)
					{
						TextMesh textMesh = scorePopup.GetComponentInChildren<TextMesh>();

						if (textMesh)
						{
							if (BaseScore > 0)
							{
								textMesh.text = "+" + BaseScore.ToString();
							}
							else
							{
								textMesh.text = BaseScore.ToString();
							}
						}
						else
						{
							Debug.LogError("Null Is Error");
						}
					}


					GameStatusSingleplayer.instance.AddScore(BaseScore);
					// Cleared after paying so the same score cannot be added twice.
					BaseScore = 0;
				}
			}
		}
	}

	public void CheckPosition()
	{
		if (MRigidbody)
		{
			if (registered)
			{
				// Only registered objects below unregisterHeight are scored and unregistered.
				// Balls score nothing here, and cans skip closing the finger guide.
				if (MTran.position.y < unregisterHeight)
				{
					if (this.type != DynamicObjectType.Ball)
					{
						if (Game.Instance.CurrentMode == GameMode.Normal)
                        {
                            AddScore();
						}
                        else if (Game.Instance.CurrentMode == GameMode.Endless)
                        {
                            AddScore();
                            ResultAccounts.instanse.AddEndlessScore();
                        }
					}

					if (this.type != DynamicObjectType.Can)
					{
						if (FingerGuide.Instance)
						{
							FingerGuide.Instance.CloseFingerGuide();
						}
					}

					Unregister();
				}

				// Once no balls remain, this runs every frame for can types and reports to
				// NoticeGameOver each time.
				if (Main.instance.Balls == 0)
				{
                    currentRotateValue = MTran.localRotation;

                    if (this.type == DynamicObjectType.Can || this.type == DynamicObjectType.BonusCan || this.type == DynamicObjectType.ExplosiveCan)
                    {
                        if (currentRotateValue != initRotateValue &&
                            currentRotateValue != lastRotateValue
                           )
                        {
                            var rotateOffSet = Quaternion.Angle(lastRotateValue, currentRotateValue);

                            // Quaternion.Angle is in degrees. A change of 0.3 degrees since the
                            // last different rotation counts as may-game-over, while 2 or 0.1
                            // degrees does not. A rotation matching the initial or last one also
                            // counts.
                            if (rotateOffSet < 0.5f && rotateOffSet > 0.2f)
                            {
                                IsMayGameOver = true;
                                GameStatusSingleplayer.instance.NoticeGameOver(this);
                            }
                            else
                            {
                                IsMayGameOver = false;
                                GameStatusSingleplayer.instance.NoticeGameOver(this);
                            }
                            lastRotateValue = currentRotateValue;
                        }
                        else
                        {
                            IsMayGameOver = true;
                            GameStatusSingleplayer.instance.NoticeGameOver(this);
                        }
                    }
				}
			} // if registered
			else
			{
				// For unregistered objects the destroy sound plays once, on first reaching floor
				// height, and that frame skips the fall check.
				if (!hitOnWall && MTran.position.y <= GameStatusSingleplayer.instance.floorHeight)
				{
                    hitOnWall = true;
                    PlayDestroySfx();
                    return;
				}

				if (MTran.position.y < -10) //to co nie trafi na furtke = spadnie ze stolu
				{
					Destroy(this.gameObject);
				}
			}
		}
	}
    // Sfx destroy & Sfx Collision
    public virtual void PlayCollisionSfx ()
    {

    }

    /// <summary>
    /// Plays a collision clip at the object's position unless there are no clips or the player has
    /// muted sound.
    /// </summary>
    private void PlayDestroySfx()
    {
        if (collisionAudio != null && collisionAudio.audioClips.Length > 0 && !PlayerData.Instance.IsMute)
            collisionAudio.PlayClipAtPoint(MTran.position);

    }
    // Register & Unregister

    private void register()
	{
		if (GameStatusSingleplayer.instance)
		{
			GameStatusSingleplayer.instance.RegisterObject(this);

			// Only these three types are recorded as cans, so the type field must be set before
			// Start runs.
			if (this.type == DynamicObjectType.Can || this.type == DynamicObjectType.ExplosiveCan || this.type == DynamicObjectType.BonusCan)
			{
				GameStatusSingleplayer.instance.RecordCanObject(this);
			}
		}
	}

	/// <summary>
	/// Does nothing unless registered. For a ToxicCan outside teardown, it first spawns the poison
	/// effect offset by (0, 0.3, 0.5) and parents it under a shared ExtralFather object, which is
	/// created on first need.
	/// </summary>
	public void  Unregister( bool isDestroyCall = false)
	{
		if (registered)
		{
			/// 生成毒罐中毒的效果
			if (this.type == DynamicObjectType.ToxicCan)
            {
                if (!isDestroyCall)
				{
                    if (LevelSpawner.instance.ToxicCanEffect != null)
					{
                        popup = Instantiate(LevelSpawner.instance.ToxicCanEffect, MTran.position  + new Vector3(0, 0.3f, 0.5f), Quaternion.identity);
						ExtralFather = GameObject.Find("ExtralFather");
						if(null == ExtralFather)
						{
							ExtralFather = new GameObject("ExtralFather");
						}
                        popup.transform.parent = ExtralFather.transform;
                    }
				}
            }
            GameStatusSingleplayer.instance.UnregisterObject(this);
		}
	}
}

/// <summary>
/// The type decides which objects register as cans, score when falling, close the finger guide and
/// report settling for game over.
/// </summary>
public enum DynamicObjectType
{
	Can,
	Destructible,
	ExplosiveCan,
	BonusCan,
	ToxicCan,
	Ball
}
