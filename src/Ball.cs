/*
 * Drives a ball that the player grabs and throws. Each frame it reads touch input and grabs the
 * ball when a touch ray hits its collider. It then drags the ball after the finger while a
 * real-time timer runs. It launches the ball on release, when the finger stalls or moves down, or
 * as a weak failed throw after half a second. The launch turns the aim point on a shoot plane into
 * a projectile velocity, and the recorded swipe samples set the spin and decide whether the throw
 * is a powershot, which gets more mass and extra effects. Collisions then choose hit sounds and
 * bonus score, and a static finger list shared by all balls stops one touch from grabbing two
 * balls.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class Ball : DynamicObject
{
    /// <summary>
    /// Fraction of the remaining distance the held ball moves toward the finger point each frame,
    /// through Vector3.Slerp. With 0.2 it closes a fifth of the gap per frame, so the smoothing
    /// depends on frame rate.
    /// </summary>
    public float delayFingerPos = 0.2f;

    /// <summary>
    /// Length, in seconds, of the flare fade that PowerBall starts. It divides powershotFadeTimer
    /// to give the fade progress.
    /// </summary>
    public float powershotFadeTime = 1f;

    /// <summary>
    /// Finger ids already holding a ball. It is static, so all balls share it, and a touch is
    /// skipped for grabbing if its id is already listed.
    /// </summary>
    public static List<int> fingers;

    /// <summary>
    /// Set once a collision has picked a hit sound, so later contacts in OnCollisionEnter skip the
    /// sound and score logic.
    /// </summary>
    private bool firstHit;

    [HideInInspector]
    public bool thrown;

    [SerializeField]
    private int fingerId;

    private Vector2 touchPosition;

    /// <summary>
    /// Swipe speed in inches per second: screen pixels divided by seconds, then by dpi.
    /// CheckPowershot compares it with powerShotMargin * 45.
    /// </summary>
    private float touchSpeed;

    private ThrowType throwType;

    private Vector3 previousPosition;

    private Vector2 prev_point;

    /// <summary>
    /// Real-time countdown, in seconds, started at 1 by Throw. When it runs out while the ball is
    /// not grabbed, ResetPowerBall runs. The value -1 from Start means no countdown is running.
    /// </summary>
    private float throwSlowMo;

    private bool throwFail;

    private Transform scorePopupPivot;

    private float angularDrag;

    public GameObject fxFlare;

    public GameObject fxHit;

    public GameObject fxTrail;

    [HideInInspector]
    public int level;

    [HideInInspector]
    public bool toxicFail;

    /// <summary>
    /// Set by PopupScore for a ball that is scored without being thrown. It stops grabbing and
    /// dragging, and Start applies heavy drag if it is already set.
    /// </summary>
    private bool blocked;

    /// <summary>
    /// Touch samples of the current drag, oldest first. Each holds the screen position, the real
    /// time, the pixel movement and the delta time for that frame, and they feed both the powershot
    /// check and the spin in Throw.
    /// </summary>
    private List<Point> throwingCurve;

    /// <summary>
    /// Consecutive tracked frames in which the finger was stationary or moved under one pixel.
    /// Three such frames after 0.1 s of holding trigger a Stop throw.
    /// </summary>
    private int stationaryFrame;

    private SphereCollider sphereCollider;

    /// <summary>
    /// World position of the ball when the lift or grab began. The drag keeps the ball's z at this
    /// value and pulls x halfway toward it.
    /// </summary>
    private Vector3 grab_point;

    public bool grabbed;

    /// <summary>
    /// Extra clearance subtracted from the height test. The ball only counts as lifted, and turns
    /// kinematic, once it is more than this far above the start plane or origin.
    /// </summary>
    private float rollMargin = 0.12f;

    private RaycastHit rayhit = default(RaycastHit);

    /// <summary>
    /// Point where the touch ray hits the shoot plane. Throw aims at it and the drag pushes the
    /// ball along the direction from grab_point to it.
    /// </summary>
    private Vector3 target;

    private GameObject shootPlane;

    private TrailRenderer trailRenderer;

    /// <summary>
    /// Chooses the powershot speed method. When true, speeds come from the differences in stored
    /// positions and timestamps; when false, they come from the per-frame touch deltas.
    /// </summary>
    public static bool powershotOldMethod = true;

    /// <summary>
    /// Swipe-speed unit that Awake sets to the screen diagonal in inches divided by 8. Because it
    /// is static, the last ball to wake sets it for every ball.
    /// </summary>
    public static float powerShotMargin = 1f;

    [HideInInspector]
    public bool powershot;

    public AnimationCurve powershotFadeAnim;

    private float powershotFadeTimer;

    private double prevTime;

    /// <summary>
    /// Camera-to-ball depth captured when the grab starts. ScreenToWorldPoint uses it so the finger
    /// point lies in the ball's depth plane.
    /// </summary>
    private float start_z;

    private float start_y;

    /// <summary>
    /// Real seconds the ball has been held. It decides when throws may fire (above 0.1 s), when a
    /// throw fails (above 0.5 s) and how long the launch flight time is.
    /// </summary>
    private float timer;

    private float switchBallDistance;

    private float switchBallTimer;

    [HideInInspector]
    public bool isFirstHitAnytime;

    /// <summary>
    /// Screen dots per inch. It converts pixel swipe speeds to inches per second so the powershot
    /// threshold is about the same on every screen.
    /// </summary>
    private float dpi;

    /// <summary>
    /// Seconds since the powershot display was started. Update shows the renderer again after 0.9 s
    /// and hides the child effects after 1 s.
    /// </summary>
    private float m_PowerTimer;

    private bool m_IsPowerBallShow;

    private void Awake()
    {
        fingerId = -1;
        level = 3;
        // Screen.dpi reports 0 when the platform does not know its density, so a fixed fallback
        // keeps the later divisions finite.
        dpi = Screen.dpi;
        if (dpi <= 0f)
        {
            dpi = 94.34f;
        }
        // Example: 1920x1080 at 400 dpi gives a diagonal of about 2203 px, which is 5.51 in, and
        // divided by 8 that is 0.69. The powershot threshold is then 0.69 * 45, about 31 inches
        // per second.
        powerShotMargin = Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / dpi / 8f;
    }

    protected override void Start()
    {
        base.Start();
        // Random starting orientation, so idle balls do not all look the same.
        MTran.rotation = Quaternion.Euler(UnityEngine.Random.onUnitSphere * 180f);
        shootPlane = GameStatusSingleplayer.instance.shootPlane;
        if (null != fxTrail)
        {
            trailRenderer = (TrailRenderer)fxTrail.GetComponent(typeof(TrailRenderer));
        }
        if (null != trailRenderer)
        {
            trailRenderer.autodestruct = false;
        }
        // Negative means no release countdown is running yet.
        throwSlowMo = -1f;
        MRigidbody.drag = 0.8f;
        timer = 0f;
        prevTime = -1.0;
        sphereCollider = GetComponent<SphereCollider>();
        throwingCurve = new List<Point>();
        // Keeps the prefab's angular drag so Throw can restore it after the high resting value set
        // below.
        angularDrag = MRigidbody.angularDrag;
        MRigidbody.angularDrag = 0.8f;
        MRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // A zero sleep threshold keeps the body simulated even when almost still, so resting balls
        // keep reacting to drags and contacts.
        MRigidbody.sleepThreshold = 0f;
        // PopupScore may have blocked this ball before Start ran. Reapplying the heavy drag here
        // keeps it from being overwritten by the defaults above.
        if (blocked)
        {
            UnityEngine.Debug.LogError("Blocked");
            MRigidbody.drag = 10f;
            MRigidbody.angularDrag = 10f;
        }
    }

    protected override void Update()
    {
        base.Update();
        // Only the touch path runs each frame; the mouse path in UpdateForEditor is not called
        // from here.
        UpdateForAndroid();
    }

    /// <summary>
    /// Decides whether the last part of the swipe was fast enough to count as a powershot, and if
    /// so shows the powershot effects through ShowPowershotFX. It is called every frame while the
    /// ball is held kinematic and once more at launch.
    /// </summary>
    private void CheckPowershot()
    {
        // At least two samples are needed to form one interval.
        if (throwingCurve.Count < 2)
        {
            return;
        }
        double elapsed = 0.0;
        double prevLength = 0.0;
        bool isPowershot = false;
        if (powershotOldMethod)
        {
            // Walks backward from the newest sample and adds up length and time, so the speed
            // measures the latest swipe. Example: one 40 px step in 0.016 s at 400 dpi gives 40 /
            // 0.016 / 400, which is 6.25 in/s.
            for (int i = throwingCurve.Count - 1; i > 0; i--)
            {
                Point previous = throwingCurve[i - 1];
                Point current = throwingCurve[i];
                prevLength += Vector3.Distance(previous.pos, current.pos);
                elapsed += current.time - previous.time;
                // Speed is cumulative length over cumulative time, so it measures the tail of the
                // swipe, not its whole length; equal timestamps make elapsed zero and the result
                // infinite or NaN.
                touchSpeed = (float)(prevLength / elapsed / dpi);
                // A paid power-ball flag forces a powershot whatever the speed, and it is used up
                // here.
                if (ResultAccounts.instanse.PayFunctionInstance.isPowerBall)
                {
                    isPowershot = true;
                    ResultAccounts.instanse.PayFunctionInstance.isPowerBall = false;
                    break;
                }
                if (touchSpeed >= powerShotMargin * 45f)
                {
                    isPowershot = true;
                    break;
                }
                // Stops once 0.1 s of recent swipe has been examined without reaching the
                // threshold.
                if (elapsed >= 0.1f)
                {
                    break;
                }
            }
        }
        else
        {
            int samples = 0;
            for (int i = throwingCurve.Count - 1; i > 0; i--)
            {
                Point current = throwingCurve[i];
                // Uses the per-frame touch deltas stored in each sample instead of position
                // differences. The first sample was stored with zero deltas.
                prevLength += current.deltaPosition;
                elapsed += current.deltaTime;
                touchSpeed = (float)(prevLength / elapsed / dpi);
                Debug.Log("touchSpeed2=" + touchSpeed);
                if (touchSpeed >= powerShotMargin * 45f)
                {
                    isPowershot = true;
                    break;
                }
                samples++;
                // Requires at least two samples before the 0.1 s window may end the search.
                if (samples > 1 && elapsed >= 0.1f)
                {
                    break;
                }
            }
        }
        if (isPowershot)
        {
            ShowPowershotFX(true);
        }
    }

    /// <summary>
    /// Runs through Invoke from PopupScore. It moves the hidden popup pivot up to just above the
    /// ball, with a little random height, and only then shows the popup.
    /// </summary>
    private void DelayedPopupScore()
    {
        if (scorePopup)
        {
            scorePopupPivot.position = MTran.position + new Vector3(0f, 0.2f + UnityEngine.Random.Range(-0.08f, 0.08f), 0f);
            scorePopup.SetActive(true);
        }
    }

    public bool IsPowershot()
    {
        return powershot;
    }

    /// <summary>
    /// Settles the first real impact: one-off effects on the very first hit, a hit sound, and 200
    /// bonus points when a powershot strikes a dynamic object that is neither a plate nor an
    /// obstacle.
    /// </summary>
    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);
        // Contacts at z -10 or less are skipped.
        if (!firstHit && MTran.position.z > -10f)
        {
            bool isObstacle = collision.collider.CompareTag("obstacle");
            bool isPlate = collision.collider.CompareTag("plate");
            if (!isFirstHitAnytime)
            {
                isFirstHitAnytime = true;
                if (powershot && null != LevelSpawner.instance.PowerBallEffect)
                {
                    UnityEngine.Object.Instantiate(LevelSpawner.instance.PowerBallEffect, MTran.position + new Vector3(0f, 1f, 0.5f), Quaternion.Euler(new Vector3(90f, 180f, 0f)));
                }
                BonusCan bonusCan = collision.gameObject.GetComponent<BonusCan>();
                // The bonus effect appears only for a bonus can that has not been hit yet.
                if ((null != bonusCan && !bonusCan.hit) && null != LevelSpawner.instance.BonusBallEffect)
                {
                    UnityEngine.Object.Instantiate(LevelSpawner.instance.BonusBallEffect, MTran.position + new Vector3(0f, 0f, -0.5f), Quaternion.Euler(new Vector3(90f, 180f, 0f)));
                }
            }
            DynamicObject hitObject = collision.gameObject.GetComponent<DynamicObject>();
            // Impacts on a dynamic object always count as the first hit. Impacts on anything else
            // count only above 2 units/s, so slow rolling contacts leave firstHit unset.
            if (hitObject)
            {
                firstHit = true;
                if (!PlayerData.Instance.IsMute && hitObject.type != DynamicObjectType.Can)
                {
                    MusicManager.Instance.PlayClip(AudioType.BallHit, MRigidbody.position);
                }
                if ((powershot && !isPlate) && !isObstacle)
                {
                    GameStatusSingleplayer.instance.AddScore(200);
                    UnityEngine.Debug.LogError("力量球特效。。。");
                }
            }
            else if (GetComponent<Rigidbody>().velocity.magnitude > 2f)
            {
                firstHit = true;
                if (!PlayerData.Instance.IsMute)
                {
                    if (powershot)
                    {
                        MusicManager.Instance.PlayClip(AudioType.BallHitMetal, MTran.position);
                    }
                    else
                    {
                        MusicManager.Instance.PlayClip(AudioType.BallHit, MTran.position);
                    }
                }
            }
        }
        // Runs on every collision. For a powershot ball it hides the renderer again and moves the
        // trail and hit effects under LevelSpawner.
        ShowPowershotFX(false);
    }

    private void DebugBallRigidbody(float mass, float angularDrag, float drag)
    {
        MRigidbody.mass = mass;
        MRigidbody.angularDrag = angularDrag;
        MRigidbody.drag = drag;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // Moves the effects under LevelSpawner before the ball goes away; Unity destroys children
        // with their parent, so this lets the trail and hit effects outlive the ball.
        if (LevelSpawner.instance != null && fxTrail != null && fxHit != null)
        {
            if (null != fxTrail)
            {
                fxTrail.transform.parent = LevelSpawner.instance.GetComponent<Transform>();
            }
            if (null != fxHit)
            {
                fxHit.transform.parent = LevelSpawner.instance.GetComponent<Transform>();
            }
        }
    }

    /// <summary>
    /// Shows a score popup for a ball that scores without being thrown, in Normal mode only. It
    /// freezes the ball with heavy drag, spawns the popup hidden under a pivot placed 5 to 20 units
    /// below the ball, and then schedules DelayedPopupScore after the given delay. It requires
    /// scorePopup to be set already and the body to be non-kinematic.
    /// </summary>
    public void PopupScore(float delay)
    {
        if (Game.Instance.CurrentMode == GameMode.Normal && !thrown && scorePopup && GameStatusSingleplayer.instance && LevelSpawner.instance && !GetComponent<Rigidbody>().isKinematic)
        {
            blocked = true;
            MRigidbody.drag = 10f;
            MRigidbody.angularDrag = 10f;
            Vector3 position = MTran.position;
            position.y = 0f;
            scorePopup = LevelSpawner.instance.SpawnObject(LevelSpawner.instance.AddScoreEffectForBall, position, Quaternion.identity);
            scorePopup.SetActive(false);
            scorePopupPivot = new GameObject("score_popup_pivot").transform;
            scorePopupPivot.parent = GameStatusSingleplayer.instance.ParentTranByBallsGetScore;
            scorePopupPivot.position = MTran.position + new Vector3(0f, UnityEngine.Random.Range(-20, -5), 0f);
            scorePopupPivot.rotation = Quaternion.identity;
            scorePopup.transform.parent = scorePopupPivot;
            TextMesh popupText = scorePopup.GetComponent<TextMesh>();
            if (popupText)
            {
                // Positive scores get a leading plus, such as "+50". Zero or negative scores use
                // their own string, such as "-10".
                if (BaseScore > 0)
                {
                    popupText.text = "+" + BaseScore;
                }
                else
                {
                    popupText.text = BaseScore.ToString();
                }
            }
            Invoke("DelayedPopupScore", delay);
        }
    }

    /// <summary>
    /// Applied at launch to powershots: 20% more speed, five times the mass for heavier impacts,
    /// and the flare fade restarted.
    /// </summary>
    private void PowerBall()
    {
        powershotFadeTimer = powershotFadeTime;
        MRigidbody.velocity *= 1.2f;
        MRigidbody.mass *= 5f;
    }

    /// <summary>
    /// Records where the grab started: screen height, camera depth, timer and world position. The
    /// drag measures from these values.
    /// </summary>
    private void PrepareToLaunch()
    {
        start_y = touchPosition.y;
        start_z = Mathf.Abs(Camera.main.transform.position.z - MTran.position.z);
        timer = 0f;
        grab_point = MTran.position;
    }

    /// <summary>
    /// Ends the powershot visuals and sets the mass to 1, undoing the fivefold mass of a powershot.
    /// </summary>
    private void ResetPowerBall()
    {
        ShowPowershotFX(false);
        MRigidbody.mass = 1f;
    }

    /// <summary>
    /// Turning the effects on works only once per ball: it sets powershot, hides the ball mesh and
    /// activates every child, and Update restores the mesh after 0.9 s. Turning them off only acts
    /// when powershot is set, and detaches the trail and hit effects so they stay in the scene.
    /// </summary>
    private void ShowPowershotFX(bool show)
    {
        if (show)
        {
            if (!powershot)
            {
                powershot = true;
                GetComponent<Renderer>().enabled = false;
                m_IsPowerBallShow = true;
                foreach (Transform child in MTran)
                {
                    child.gameObject.SetActive(show);
                }
            }
        }
        else if (powershot)
        {
            GetComponent<Renderer>().enabled = false;
            m_IsPowerBallShow = true;
            if (null != fxTrail)
            {
                fxTrail.transform.parent = LevelSpawner.instance.transform;
            }
            if (null != fxHit)
            {
                fxHit.transform.parent = LevelSpawner.instance.transform;
            }
        }
    }

    /// <summary>
    /// Releases the held ball. A ball never lifted into kinematic mode is only ungrabbed and its
    /// timer reset, with no launch and no ball used. Otherwise physics is re-enabled, ThrowBall
    /// sets the velocity, spin comes from the swipe, and paid big-ball and prop flags are handled.
    /// </summary>
    private void Throw()
    {
        grabbed = false;
        if (!MRigidbody.isKinematic)
        {
            timer = 0f;
            return;
        }
        MRigidbody.constraints = RigidbodyConstraints.None;
        thrown = true;
        MRigidbody.drag = 0f;
        throwSlowMo = 1f;
        MRigidbody.isKinematic = false;
        ThrowBall();
        // With two samples or fewer there is no swipe to read, so the spin is a random axis at 60
        // rad/s.
        Vector3 angularVelocity = UnityEngine.Random.onUnitSphere * 60f;
        if (throwingCurve.Count > 2)
        {
            angularVelocity = Vector3.zero;
            // Spin comes from the last 30% of the swipe, normalized by the screen size. Example:
            // 10 samples give index 7; a 200 px right and 540 px up move on 1920x1080 becomes
            // (0.104, 0.5), so y spin is -2.9 and x spin is -25, which maxAngularVelocity caps at
            // 14.
            int index = Mathf.RoundToInt(throwingCurve.Count * 0.7f);
            Vector2 swipe = throwingCurve[throwingCurve.Count - 1].pos - throwingCurve[index].pos;
            swipe = Vector2.Scale(swipe, new Vector2(1f / Screen.width, 1f / Screen.height));
            angularVelocity.y = -swipe.x * 28f;
            angularVelocity.x = -swipe.y * 50f;
        }
        MRigidbody.angularDrag = angularDrag;
        MRigidbody.maxAngularVelocity = 14f;
        MRigidbody.angularVelocity = angularVelocity;
        if (ResultAccounts.instanse.PayFunctionInstance.isBigBall)
        {
            // Slows the game to 0.2 while the ball grows. SetUpdate(true) runs the 0.25 s tween on
            // unscaled time, and its completion sets the time scale back to 1.
            Time.timeScale = 0.2f;
            Tweener grow = MTran.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.25f);
            grow.SetUpdate(true);
            grow.SetEase(Ease.Linear);
            grow.OnComplete(delegate
            {
                Time.timeScale = 1f;
            });
            MRigidbody.mass *= 2f;
            ResultAccounts.instanse.PayFunctionInstance.isBigBall = false;
        }
        // ThrowBall has already decremented Balls, so this sees the count after this throw.
        if (Main.instance.Balls < 1)
        {
            ResultAccounts.instanse.PayFunctionInstance.IsAllowBuyProp = false;
        }
    }

    /// <summary>
    /// Turns the aim into a launch velocity. It treats half the offset to target as the distance
    /// covered at 45 degrees in 1.8 x the hold time, and solves the vertical part against gravity.
    /// Example: an offset of (0,2,20) with timer 0.2 gives a half offset of (0,1,10) and a flight
    /// time of 0.36. That yields z of 10.05 / 0.2546, about 39.5, and y of (1 + 0.636) / 0.2546,
    /// about 6.4, with the default gravity of -9.81.
    /// </summary>
    private void ThrowBall()
    {
        if (null != LevelSpawner.instance)
        {
            MTran.parent = LevelSpawner.instance.transform;
        }
        // The powershot check runs before the velocity is set because PowerBall at the end depends
        // on its result.
        CheckPowershot();
        float maxSpeed = 80f;
        Vector3 velocity = Vector3.zero;
        Vector3 offset = target - MTran.position;
        offset *= 0.5f;
        float angle = (float)Math.PI / 4f;
        // The 0.05 s floor keeps the divisions finite when the ball is thrown at once.
        float flightTime = Mathf.Max(0.05f, 1.8f * timer);
        float gravity = UnityEngine.Physics.gravity.y;
        float magnitude = offset.magnitude;
        velocity.z = magnitude / (flightTime * Mathf.Cos(angle));
        velocity.x = velocity.z;
        velocity.y = (offset.y - gravity * flightTime * flightTime * 0.5f) / (flightTime * Mathf.Sin(angle));
        // Height is cleared only after the vertical speed has used it, so the horizontal direction
        // is a flat unit vector that splits the horizontal speed between x and z.
        offset.y = 0f;
        offset.Normalize();
        velocity.x *= offset.x;
        velocity.z *= offset.z;
        // Scales the whole vector down to 80 when it is longer, which keeps its direction.
        if (velocity.magnitude > maxSpeed)
        {
            velocity /= velocity.magnitude / maxSpeed;
        }
        if (throwFail)
        {
            // A timed-out throw launches at 40% speed.
            velocity *= 0.4f;
            MRigidbody.velocity = velocity;
        }
        else
        {
            MRigidbody.velocity = velocity;
        }

        if (powershot)
        {
            PowerBall();
        }
        Main.instance.Balls--;
    }

    /// <summary>
    /// Per-frame touch handling, in this order: powershot display timing, grabbing a free ball with
    /// a new touch, tracking the grabbing finger, dragging and automatic launches, release, timeout
    /// and the powershot flare.
    /// </summary>
    private void UpdateForAndroid()
    {
        if (Main.instance.IsPause)
        {
            return;
        }
        if (!MRigidbody || toxicFail)
        {
            return;
        }
        if (m_IsPowerBallShow)
        {
            // Counts in scaled time, so pausing or slow motion stretches the effect display.
            m_PowerTimer += Time.deltaTime;
            if (m_PowerTimer > 0.9f)
            {
                GetComponent<Renderer>().enabled = true;
            }
            if (m_PowerTimer > 1f)
            {
                m_IsPowerBallShow = false;
                foreach (Transform child in MTran)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
        touchPosition = Input.mousePosition;
        throwFail = false;
        if (grabbed)
        {
            timer += GameStatusSingleplayer.realtimeDelta;
            switchBallTimer += GameStatusSingleplayer.realtimeDelta;
        }
        // Only an ungrabbed ball whose hold timer has not advanced (at most the smallest normal
        // float) can be picked up.
        if (!blocked && timer <= 1.1754944E-38f && !grabbed && Camera.main)
        {
            bool touched = false;
            Touch[] touches = Input.touches;
            foreach (Touch touch in touches)
            {
                // A touch grabs the ball only if it is beginning or moving, is not already holding
                // another ball, and its ray hits this ball's collider within 1000 units.
                if ((touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) && !fingers.Contains(touch.fingerId) && GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touch.position), out rayhit, 1000f))
                {
                    touched = true;
                    touchPosition = touch.position;
                    fingerId = touch.fingerId;
                    fingers.Add(touch.fingerId);
                    break;
                }
            }
            if (touched)
            {
                grabbed = true;
                throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, 0f, 0f));
                // Height of the ball above the start platform, less the platform offset and
                // rollMargin. Without a platform, world y less rollMargin is used. A ball above
                // that becomes kinematic and follows the finger; otherwise it stays physical and
                // only rolls sideways.
                float height = MTran.position.y - rollMargin;
                if (GameStatusSingleplayer.instance.StartPlatform)
                {
                    Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                    Plane plane = new Plane(startPlatform.up, startPlatform.position);
                    height = plane.GetDistanceToPoint(MTran.position);
                    height -= 0.5052238f + rollMargin;
                }
                if (height > 0f)
                {
                    MRigidbody.isKinematic = true;
                    if (!PlayerData.Instance.IsMute)
                    {
                        MusicManager.Instance.PlayClip(AudioType.ThrowBall, GetComponent<Rigidbody>().position);
                    }
                }
                switchBallTimer = 0f;
                switchBallDistance = 0f;
                previousPosition = MTran.position;
                PrepareToLaunch();
                prev_point = touchPosition;
                // Timing values are reset so every grab starts a fresh measurement.
                prevTime = 0.0;
            }
        }
        bool fingerDown = false;
        bool released = false;
        float moveDistance = 0f;
        float deltaTime = 0f;
        if (fingerId > -1)
        {
            Touch[] touches = Input.touches;
            foreach (Touch touch in touches)
            {
                if (touch.fingerId == fingerId)
                {
                    fingerDown = true;
                    touchPosition = touch.position;
                    moveDistance = touch.deltaPosition.magnitude;
                    deltaTime = touch.deltaTime;
                    if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
                    {
                        released = true;
                    }
                    // A frame with under one pixel of movement counts as stationary even if Unity
                    // reports it as Moved.
                    if (touch.phase == TouchPhase.Stationary || moveDistance < 1f)
                    {
                        stationaryFrame++;
                    }
                    else
                    {
                        stationaryFrame = 0;
                    }
                    break;
                }
            }
        }
        if (!blocked && fingerDown && grabbed)
        {
            Vector3 screenPoint = touchPosition;
            // Vertical swipe distance as a fraction of the screen height. For example, 324 px up
            // on a 1080 px screen gives 0.3.
            float swipeHeight = (touchPosition.y - start_y) / Screen.height;
            screenPoint.z = start_z + (swipeHeight + timer) * 7f;
            throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, moveDistance, deltaTime));
            // Where the touch ray hits the shoot plane becomes the throw target. If the ray
            // misses, rayhit keeps its previous contents.
            shootPlane.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touchPosition), out rayhit, 1000f);
            target = rayhit.point;
            screenPoint.z = start_z;
            Vector3 fingerPoint = Camera.main.ScreenToWorldPoint(screenPoint);
            Vector3 aim = target - grab_point;
            float height = fingerPoint.y - rollMargin;
            if (GameStatusSingleplayer.instance.StartPlatform)
            {
                Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                Plane plane = new Plane(startPlatform.up, startPlatform.position);
                height = plane.GetDistanceToPoint(fingerPoint);
                height -= 0.5052238f + rollMargin;
            }
            // A resting ball dragged high enough switches to kinematic here. The hold timer and
            // grab point restart, and collisions with Barrier and Default colliders within 5 units
            // are turned off so the ball can pass over them.
            if (height > 0f && !MRigidbody.isKinematic && !blocked)
            {
                MRigidbody.isKinematic = true;
                timer = 0f;
                grab_point = MTran.position;
                if (!PlayerData.Instance.IsMute)
                {
                    MusicManager.Instance.PlayClip(AudioType.ThrowBall, MRigidbody.position);
                }
                Collider[] nearby = UnityEngine.Physics.OverlapSphere(MRigidbody.position, 5f, (1 << LayerMask.NameToLayer("Barrier")) | (1 << LayerMask.NameToLayer("Default")));
                foreach (Collider other in nearby)
                {
                    UnityEngine.Physics.IgnoreCollision(GetComponent<Collider>(), other);
                }
                prev_point = touchPosition;
            }
            if (MRigidbody.isKinematic)
            {
                // The x value stays halfway between the finger and the grab point. With t = 1 the
                // z value snaps to the grab point, so only the aim push below moves the ball in
                // depth.
                fingerPoint.x = Mathf.Lerp(fingerPoint.x, grab_point.x, 0.5f);
                fingerPoint.z = Mathf.Lerp(fingerPoint.z, grab_point.z, 1f);
                // Pushes the ball toward the target by the swipe height. Example: swipeHeight 0.3
                // moves it 3 units along aim; with timer 0.2 the y gain is 0.2 * 0.7 * 2, which is
                // 0.28.
                fingerPoint += Vector3.Normalize(aim) * swipeHeight * 10f;
                fingerPoint.y += timer * (1f - swipeHeight) * 2f;
                MTran.position = Vector3.Slerp(MTran.position, fingerPoint, delayFingerPos);
            }
            else
            {
                // A ball still on the platform is steered sideways only, at six times the x gap
                // per second.
                Vector3 velocity = (fingerPoint - MTran.position) * 6f;
                velocity.y = 0f;
                velocity.z = 0f;
                MRigidbody.velocity = velocity;
            }
            // After 0.1 s of holding, a finger that rests for three frames, or moves down 0.9 px
            // or more since the last frame, launches the ball at once.
            if (MRigidbody.isKinematic && timer > 0.1f)
            {
                if ((moveDistance <= 1.1754944E-38f && !fingerDown) || stationaryFrame >= 3)
                {
                    throwType = ThrowType.Stop;
                    Throw();
                }
                else if (touchPosition.y - prev_point.y <= -0.9f)
                {
                    throwType = ThrowType.Down;
                    Throw();
                }
            }
            switchBallDistance += Vector3.Distance(MRigidbody.position, previousPosition);
            previousPosition = MRigidbody.position;
        }
        // Release does a Normal throw. Samples are kept only when a launch really happened,
        // because a non-kinematic ball is just dropped.
        if (released)
        {
            if (!blocked && grabbed)
            {
                throwType = ThrowType.Normal;
                Throw();
            }
            if (!thrown)
            {
                throwingCurve.Clear();
            }
        }
        // Checks during the drag, so the powershot effects can appear before release.
        if (MRigidbody.isKinematic && !powershot)
        {
            CheckPowershot();
        }
        // A ball held over 0.5 s is launched as a failed throw; throwFail makes ThrowBall use 40%
        // of the velocity. throwFail is cleared again at the top of every frame.
        if (MRigidbody.isKinematic && timer > 0.5f)
        {
            throwFail = true;
            throwType = ThrowType.Fail;
            Throw();
            Debug.Log("发射4,失败的发射");
        }
        // The release countdown runs only after the ball is let go; when it expires, the powershot
        // visuals and mass are reset.
        if (!grabbed && throwSlowMo > 0f)
        {
            throwSlowMo -= GameStatusSingleplayer.realtimeDelta;
            if (throwSlowMo <= 0f)
            {
                ResetPowerBall();
            }
        }
        try
        {
            if (powershot)
            {
                // Keeps the flare one unit from the ball toward the camera, so it draws in front
                // of the ball.
                Vector3 position = Camera.main.GetComponent<Transform>().position - MTran.position;
                position = MTran.position + position.normalized;
                if (null != fxFlare)
                {
                    fxFlare.transform.position = position;
                }
            }
            if (!Main.instance.IsPause && powershotFadeTimer > 0f)
            {
                // The fade progress goes from 0 to 1 as the timer runs down. The curve value at
                // that point sets both the color and the tint brightness of the flare.
                float t = powershotFadeTimer / powershotFadeTime;
                float fade = powershotFadeAnim.Evaluate(1f - t);
                if (fxFlare)
                {
                    fxFlare.GetComponent<Renderer>().material.color = Color.white * fade;
                    fxFlare.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white * fade);
                }
                powershotFadeTimer -= GameStatusSingleplayer.realtimeDelta;
            }
            // Remembered for the next frame's downward-move check, which compares consecutive
            // frames.
            prev_point = touchPosition;
            if (released)
            {
                // Clearing the id last lets this frame still use the released touch's data.
                fingerId = -1;
            }
        }
        catch
        {
            Debug.LogError("Error222222");
        }
    }

    /// <summary>
    /// Mouse version of the same per-frame flow. It uses the left button for grab and release and
    /// the fixed id 2 to mark the mouse in fingerId and the shared list.
    /// </summary>
    private void UpdateForEditor()
    {
        if (Main.instance.IsPause)
        {
            return;
        }
        if (!GetComponent<Rigidbody>() || toxicFail)
        {
            return;
        }
        if (m_IsPowerBallShow)
        {
            m_PowerTimer += Time.deltaTime;
            if (m_PowerTimer > 0.9f)
            {
                GetComponent<Renderer>().enabled = true;
            }
            if (m_PowerTimer > 1f)
            {
                m_IsPowerBallShow = false;
                foreach (Transform child in MTran)
                {
                    child.gameObject.SetActive(false);
                }
            }
        }
        touchPosition = Input.mousePosition;
        throwFail = false;
        if (grabbed)
        {
            timer += GameStatusSingleplayer.realtimeDelta;
            switchBallTimer += GameStatusSingleplayer.realtimeDelta;
        }
        if (!blocked && timer <= 1.1754944E-38f && !grabbed && Camera.main)
        {
            bool touched = false;
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(touchPosition);
                if (!fingers.Contains(0) && GetComponent<Collider>().Raycast(ray, out rayhit, 100f))
                {
                    touched = true;
                    touchPosition = Input.mousePosition;
                    fingerId = 2;
                    fingers.Add(fingerId);
                }
            }
            if (touched)
            {
                grabbed = true;
                throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, 0f, 0f));
                float height = MTran.position.y - rollMargin;
                if (GameStatusSingleplayer.instance.StartPlatform)
                {
                    Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                    Plane plane = new Plane(startPlatform.up, startPlatform.position);
                    height = plane.GetDistanceToPoint(MTran.position);
                    height -= 0.5052238f + rollMargin;
                }
                if (height > 0f)
                {
                    MRigidbody.isKinematic = true;
                    if (!PlayerData.Instance.IsMute)
                    {
                        MusicManager.Instance.PlayClip(AudioType.ThrowBall, MRigidbody.position);
                    }
                }
                switchBallTimer = 0f;
                switchBallDistance = 0f;
                previousPosition = MRigidbody.position;
                PrepareToLaunch();
                prev_point = touchPosition;
                prevTime = 0.0;
            }
        }
        bool fingerDown = false;
        bool released = false;
        float moveDistance = 0f;
        float deltaTime = 0f;
        if (fingerId > -1)
        {
            if (fingerId == 2)
            {
                fingerDown = true;
                touchPosition = Input.mousePosition;
                // This is the mouse distance from the screen origin, not a per-frame movement, and
                // deltaTime stays 0, so the samples stored below carry those values.
                moveDistance = Input.mousePosition.magnitude;
                if (Input.GetMouseButtonUp(0))
                {
                    released = true;
                }
            }
        }
        if (!blocked && fingerDown && grabbed)
        {
            Vector3 screenPoint = touchPosition;
            float swipeHeight = (touchPosition.y - start_y) / Screen.height;
            screenPoint.z = start_z + (swipeHeight + timer) * 7f;
            throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, moveDistance, deltaTime));
            shootPlane.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touchPosition), out rayhit, 1000f);
            target = rayhit.point;
            screenPoint.z = start_z;
            Vector3 fingerPoint = Camera.main.ScreenToWorldPoint(screenPoint);
            Vector3 aim = target - grab_point;
            float height = fingerPoint.y - rollMargin;
            if (GameStatusSingleplayer.instance.StartPlatform)
            {
                Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                Plane plane = new Plane(startPlatform.up, startPlatform.position);
                height = plane.GetDistanceToPoint(fingerPoint);
                height -= 0.5052238f + rollMargin;
            }
            if (height > 0f && !MRigidbody.isKinematic && !blocked)
            {
                MRigidbody.isKinematic = true;
                timer = 0f;
                grab_point = MTran.position;
                if (!PlayerData.Instance.IsMute)
                {
                    MusicManager.Instance.PlayClip(AudioType.ThrowBall, MRigidbody.position);
                }
                Collider[] nearby = UnityEngine.Physics.OverlapSphere(MRigidbody.position, 5f, (1 << LayerMask.NameToLayer("Barrier")) | (1 << LayerMask.NameToLayer("Default")));
                foreach (Collider other in nearby)
                {
                    UnityEngine.Physics.IgnoreCollision(GetComponent<Collider>(), other);
                }
                prev_point = touchPosition;
            }
            if (MRigidbody.isKinematic)
            {
                fingerPoint.x = Mathf.Lerp(fingerPoint.x, grab_point.x, 0.5f);
                fingerPoint.z = Mathf.Lerp(fingerPoint.z, grab_point.z, 1f);
                fingerPoint += Vector3.Normalize(aim) * swipeHeight * 10f;
                fingerPoint.y += timer * (1f - swipeHeight) * 2f;
                // Same follow rule as the touch path: halfway in x, pinned to the grab z, pushed
                // along aim and raised with the timer.
                MTran.position = Vector3.Slerp(MTran.position, fingerPoint, delayFingerPos);
            }
            else
            {
                Vector3 velocity = (fingerPoint - MTran.position) * 6f;
                velocity.y = 0f;
                velocity.z = 0f;
                MRigidbody.velocity = velocity;
            }
            if (MRigidbody.isKinematic && timer > 0.1f)
            {
                if ((moveDistance <= 1.1754944E-38f && !fingerDown) || stationaryFrame >= 3)
                {
                    throwType = ThrowType.Stop;
                    Debug.Log("发射1");
                    Throw();
                }
                else if (touchPosition.y - prev_point.y <= -0.9f)
                {
                    Debug.Log("发射2");
                    throwType = ThrowType.Down;
                    Throw();
                }
            }
            switchBallDistance += Vector3.Distance(MTran.position, previousPosition);
            previousPosition = MRigidbody.position;
        }
        if (released)
        {
            if (!blocked && grabbed)
            {
                throwType = ThrowType.Normal;
                Throw();
            }
            if (!thrown)
            {
                throwingCurve.Clear();
            }
        }
        if (MRigidbody.isKinematic && !powershot)
        {
            CheckPowershot();
        }
        // Same half-second timeout as on touch, launched at reduced speed.
        if (MRigidbody.isKinematic && timer > 0.5f)
        {
            throwFail = true;
            throwType = ThrowType.Fail;
            Throw();
        }
        if (!grabbed && throwSlowMo > 0f)
        {
            throwSlowMo -= GameStatusSingleplayer.realtimeDelta;
            if (throwSlowMo <= 0f)
            {
                ResetPowerBall();
            }
        }
        if (powershot)
        {
            Vector3 position = Camera.main.GetComponent<Transform>().position - MTran.position;
            position = MTran.position + position.normalized;
            if (null != fxFlare)
            {
                fxFlare.GetComponent<Transform>().position = position;
            }
        }
        if (!Main.instance.IsPause && powershotFadeTimer > 0f)
        {
            float t = powershotFadeTimer / powershotFadeTime;
            float fade = powershotFadeAnim.Evaluate(1f - t);
            if (fxFlare != null)
            {
                // This path sets the fade on the shared material; the touch path sets it on the
                // renderer's own material.
                fxFlare.GetComponent<Renderer>().sharedMaterial.color = Color.white * fade;
                fxFlare.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", Color.white * fade);
            }
            powershotFadeTimer -= GameStatusSingleplayer.realtimeDelta;
        }
        prev_point = touchPosition;
        // As on touch, the mouse id is dropped only after this frame's release work has run.
        if (released)
        {
            fingerId = -1;

        }
    }
}
