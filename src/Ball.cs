using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Thrown ball driven by touch (UpdateForAndroid) or mouse (UpdateForEditor): grab by raycast on
/// its collider, follow the finger kinematically while the swipe is recorded in throwingCurve, then
/// switch to physics with a velocity aimed at the shoot plane.
/// </summary>
public class Ball : DynamicObject
{
    public float delayFingerPos = 0.2f;

    public float powershotFadeTime = 1f;

    /// <summary>
    /// Finger ids already holding a ball, shared by all balls so one finger cannot grab two; it
    /// must be assigned elsewhere before Update runs, and ids are added here but never removed in
    /// this class.
    /// </summary>
    public static List<int> fingers;

    private bool firstHit;

    [HideInInspector]
    public bool thrown;

    [SerializeField]
    private int fingerId;

    private Vector2 touchPosition;

    private float touchSpeed;

    private ThrowType throwType;

    private Vector3 previousPosition;

    private Vector2 prev_point;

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

    private bool blocked;

    private List<Point> throwingCurve;

    private int stationaryFrame;

    private SphereCollider sphereCollider;

    private Vector3 grab_point;

    public bool grabbed;

    private float rollMargin = 0.12f;

    private RaycastHit rayhit = default(RaycastHit);

    private Vector3 target;

    private GameObject shootPlane;

    private TrailRenderer trailRenderer;

    public static bool powershotOldMethod = true;

    public static float powerShotMargin = 1f;

    [HideInInspector]
    public bool powershot;

    public AnimationCurve powershotFadeAnim;

    private float powershotFadeTimer;

    private double prevTime;

    private float start_z;

    private float start_y;

    private float timer;

    private float switchBallDistance;

    private float switchBallTimer;

    [HideInInspector]
    public bool isFirstHitAnytime;

    private float dpi;

    private float m_PowerTimer;

    private bool m_IsPowerBallShow;

    private void Awake()
    {
        fingerId = -1;
        level = 3;
        dpi = Screen.dpi;
        if (dpi <= 0f)
        {
            // Screen.dpi returns 0 when unknown; this fallback keeps the divisions by dpi finite.
            dpi = 94.34f;
        }
        // Screen diagonal in inches divided by 8, so the power-shot speed threshold
        // (powerShotMargin * 45) scales with physical screen size; for a 1920x1080 screen at 96
        // dpi the diagonal is about 2203 px, giving about 22.9 in, a margin of about 2.87 and a
        // threshold of about 129 inches per second.
        powerShotMargin = Mathf.Sqrt((float)(Screen.width * Screen.width + Screen.height * Screen.height)) / dpi / 8f;
    }

    protected override void Start()
    {
        base.Start();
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
        // Negative means no throw has happened yet; Throw sets it to 1 and it counts down in real
        // time until ResetPowerBall runs.
        throwSlowMo = -1f;
        MRigidbody.drag = 0.8f;
        timer = 0f;
        prevTime = -1.0;
        sphereCollider = GetComponent<SphereCollider>();
        throwingCurve = new List<Point>();
        angularDrag = MRigidbody.angularDrag;
        MRigidbody.angularDrag = 0.8f;
        MRigidbody.interpolation = RigidbodyInterpolation.Interpolate;
        // A zero sleep threshold keeps the body from sleeping while it sits still waiting to be
        // grabbed.
        MRigidbody.sleepThreshold = 0f;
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
        UpdateForAndroid();
    }

    /// <summary>
    /// Walks the swipe from its newest point backwards and turns the power shot on when the average
    /// speed in inches per second reaches the threshold; needs at least two points.
    /// </summary>
    private void CheckPowershot()
    {
        if (throwingCurve.Count < 2)
        {
            return;
        }
        double num = 0.0;
        double prevLength = 0.0;
        bool flag = false;
        if (powershotOldMethod)
        {
            for (int num2 = throwingCurve.Count - 1; num2 > 0; num2--)
            {
                Point point = throwingCurve[num2 - 1];
                Point point2 = throwingCurve[num2];
                prevLength += Vector3.Distance(point.pos, point2.pos);
                num += point2.time - point.time;
                // Speed is cumulative length over cumulative time, so it measures the tail of the
                // swipe, not its whole length; equal timestamps make num zero and the result
                // infinite or NaN.
                touchSpeed = (float)(prevLength / num / (double)dpi);
                // A bought power ball forces the power shot once and is consumed here, but only
                // when the loop runs at least one step.
                if (ResultAccounts.instanse.PayFunctionInstance.isPowerBall)
                {
                    flag = true;
                    ResultAccounts.instanse.PayFunctionInstance.isPowerBall = false;
                    break;
                }
                if (touchSpeed >= powerShotMargin * 45f)
                {
                    flag = true;
                    break;
                }
                // Only about the last 0.1 s of the swipe is considered.
                if (num >= 0.10000000149011612)
                {
                    break;
                }
            }
        }
        else
        {
            int num3 = 0;
            for (int num4 = throwingCurve.Count - 1; num4 > 0; num4--)
            {
                Point point3 = throwingCurve[num4];
                prevLength += point3.deltaPosition;
                num += point3.deltaTime;
                touchSpeed = (float)(prevLength / num / (double)dpi);
                Debug.Log("touchSpeed2=" + touchSpeed);
                if (touchSpeed >= powerShotMargin * 45f)
                {
                    flag = true;
                    break;
                }
                num3++;
                // At least two samples are always taken before the 0.1 s window may end the loop.
                if (num3 > 1 && num >= 0.10000000149011612)
                {
                    break;
                }
            }
        }
        if (flag)
        {
            ShowPowershotFX(true);
        }
    }

    private void DelayedPopupScore()
    {
        if ((bool)scorePopup)
        {
            scorePopupPivot.position = MTran.position + new Vector3(0f, 0.2f + UnityEngine.Random.Range(-0.08f, 0.08f), 0f);
            scorePopup.SetActive(true);
        }
    }

    public bool IsPowershot()
    {
        return powershot;
    }

    protected override void OnCollisionEnter(Collision collision)
    {
        base.OnCollisionEnter(collision);
        // Only the first qualifying hit in front of z = -10 plays sound and scores; firstHit then
        // stays true.
        if (!firstHit && MTran.position.z > -10f)
        {
            bool flag = collision.collider.CompareTag("obstacle");
            bool flag2 = collision.collider.CompareTag("plate");
            // The power and bonus effects are spawned once for the ball's lifetime, unlike
            // firstHit which is per contact sequence.
            if (!isFirstHitAnytime)
            {
                isFirstHitAnytime = true;
                if (powershot && null != LevelSpawner.instance.PowerBallEffect)
                {
                    UnityEngine.Object.Instantiate(LevelSpawner.instance.PowerBallEffect, MTran.position + new Vector3(0f, 1f, 0.5f), Quaternion.Euler(new Vector3(90f, 180f, 0f)));
                }
                BonusCan bonusCan = collision.gameObject.GetComponent<BonusCan>();
                if ((null != bonusCan && !bonusCan.hit) && null != LevelSpawner.instance.BonusBallEffect)
                {
                    UnityEngine.Object.Instantiate(LevelSpawner.instance.BonusBallEffect, MTran.position + new Vector3(0f, 0f, -0.5f), Quaternion.Euler(new Vector3(90f, 180f, 0f)));
                }
            }
            DynamicObject component = collision.gameObject.GetComponent<DynamicObject>();
            if ((bool)component)
            {
                firstHit = true;
                if (!PlayerData.Instance.IsMute && component.type != 0)
                {
                    MusicManager.Instance.PlayClip(AudioType.BallHit, MRigidbody.position);
                }
                // Bonus 200 points only when a power shot hits a dynamic object that is neither
                // tagged obstacle nor plate.
                if ((powershot && !flag2) && !flag)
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
        // Any collision ends the power-shot look by detaching the trail and hit effects, even when
        // the hit did not count.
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
        // Effects are moved under the spawner so they outlive the ball instead of being destroyed
        // with it.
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
    /// Scores a ball that was never thrown: freezes it with heavy drag, marks it blocked so it can
    /// no longer be grabbed, and shows the score text after the given delay.
    /// </summary>
    public void PopupScore(float delay)
    {
        if (Game.Instance.CurrentMode == GameMode.Normal && !thrown && (bool)scorePopup && (bool)GameStatusSingleplayer.instance && (bool)LevelSpawner.instance && !GetComponent<Rigidbody>().isKinematic)
        {
            blocked = true;
            MRigidbody.drag = 10f;
            MRigidbody.angularDrag = 10f;
            Vector3 position = MTran.position;
            position.y = 0f;
            scorePopup = LevelSpawner.instance.SpawnObject(LevelSpawner.instance.AddScoreEffectForBall, position, Quaternion.identity);
            scorePopup.SetActive(false);
            GameObject gameObject = new GameObject("score_popup_pivot");
            scorePopupPivot = gameObject.transform;
            scorePopupPivot.parent = GameStatusSingleplayer.instance.ParentTranByBallsGetScore;
            // The pivot starts 5 to 20 units below the ball so the popup stays out of view until
            // DelayedPopupScore moves it up and activates it.
            scorePopupPivot.position = MTran.position + new Vector3(0f, UnityEngine.Random.Range(-20, -5), 0f);
            scorePopupPivot.rotation = Quaternion.identity;
            scorePopup.transform.parent = scorePopupPivot;
            TextMesh component = scorePopup.GetComponent<TextMesh>();
            if ((bool)component)
            {
                if (BaseScore > 0)
                {
                    component.text = "+" + BaseScore;
                }
                else
                {
                    component.text = BaseScore.ToString();
                }
            }
            Invoke("DelayedPopupScore", delay);
        }
    }

    /// <summary>
    /// Power shot is 20 percent faster and five times heavier, so it pushes targets harder;
    /// ResetPowerBall sets mass back to 1.
    /// </summary>
    private void PowerBall()
    {
        powershotFadeTimer = powershotFadeTime;
        Rigidbody mRigidbody = MRigidbody;
        mRigidbody.velocity *= 1.2f;
        Rigidbody mRigidbody2 = MRigidbody;
        mRigidbody2.mass *= 5f;
    }

    /// <summary>
    /// Records the grab start: screen height of the touch, camera depth to the ball and the grab
    /// point that later drags and the throw timer are measured from.
    /// </summary>
    private void PrepareToLaunch()
    {
        start_y = touchPosition.y;
        start_z = Mathf.Abs(Camera.main.transform.position.z - MTran.position.z);
        timer = 0f;
        grab_point = MTran.position;
    }

    private void ResetPowerBall()
    {
        ShowPowershotFX(false);
        MRigidbody.mass = 1f;
    }

    /// <summary>
    /// Showing is idempotent through the powershot flag; hiding keeps powershot true and only
    /// detaches the effects.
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
    /// Throw only acts while the ball is held kinematically; otherwise it just clears the timer so
    /// a new grab can start.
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
        Vector3 angularVelocity = UnityEngine.Random.onUnitSphere * 60f;
        // With more than two samples the spin comes from the last 30 percent of the swipe in
        // screen fractions, so a sideways flick spins about y and a vertical flick about x;
        // otherwise a random spin is used.
        if (throwingCurve.Count > 2)
        {
            angularVelocity = Vector3.zero;
            int index = Mathf.RoundToInt((float)throwingCurve.Count * 0.7f);
            Vector2 vector = throwingCurve[throwingCurve.Count - 1].pos - throwingCurve[index].pos;
            vector = Vector2.Scale(vector, new Vector2(1f / (float)Screen.width, 1f / (float)Screen.height));
            angularVelocity.y = (0f - vector.x) * 28f;
            angularVelocity.x = (0f - vector.y) * 50f;
        }
        MRigidbody.angularDrag = angularDrag;
        MRigidbody.maxAngularVelocity = 14f;
        MRigidbody.angularVelocity = angularVelocity;
        // Big ball grows to 1.5x over 0.25 s of unscaled time while the game runs at 0.2x speed;
        // SetUpdate(true) is needed or the tween itself would be slowed.
        if (ResultAccounts.instanse.PayFunctionInstance.isBigBall)
        {
            Time.timeScale = 0.2f;
            Tweener t = MTran.DOScale(new Vector3(1.5f, 1.5f, 1.5f), 0.25f);
            t.SetUpdate(true);
            t.SetEase(Ease.Linear);
            t.OnComplete((TweenCallback)delegate
            {
                Time.timeScale = 1f;
            });
            MRigidbody.mass *= 2f;
            ResultAccounts.instanse.PayFunctionInstance.isBigBall = false;
        }
        if (Main.instance.Balls < 1)
        {
            ResultAccounts.instanse.PayFunctionInstance.IsAllowBuyProp = false;
        }
    }

    /// <summary>
    /// Aims at twice the target offset from the ball... computing a 45 degree launch whose flight
    /// time is 1.8 times the hold time, at least 0.05 s.
    /// </summary>
    private void ThrowBall()
    {
        if (null != LevelSpawner.instance)
        {
            MTran.parent = LevelSpawner.instance.transform;
        }
        CheckPowershot();
        float num = 80f;
        Vector3 vector = Vector3.zero;
        Vector3 vector2 = target - MTran.position;
        // Half the distance to the target sets the flight range used below.
        vector2 *= 0.5f;
        float num2 = (float)Math.PI / 4f;
        float num3 = Mathf.Max(0.05f, 1.8f * timer);
        float y = UnityEngine.Physics.gravity.y;
        float magnitude = vector2.magnitude;
        vector.z = magnitude / (num3 * Mathf.Cos(num2));
        vector.x = vector.z;
        // Vertical speed solves dy = vy*t + g*t*t/2 for the given flight time, so the ball reaches
        // the target height despite gravity.
        vector.y = (0f - (0f - vector2.y * 1f + y * num3 * num3 * 0.5f)) / (num3 * Mathf.Sin(num2));
        vector2.y = 0f;
        vector2.Normalize();
        vector.x *= vector2.x;
        vector.z *= vector2.z;
        // Speed is capped at 80 by scaling the whole vector, keeping its direction.
        if (vector.magnitude > num)
        {
            float num4 = vector.magnitude / num;
            vector /= num4;
        }
        if (throwFail)
        {
            // A held-too-long throw leaves at 40 percent speed.
            vector *= 0.4f;
            MRigidbody.velocity = vector;
        }
        else
        {
            MRigidbody.velocity = vector;
        }
        if (powershot)
        {
            PowerBall();
        }
        // One ball is used per throw, even for a failed one.
        Main.instance.Balls--;
    }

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
        // A new grab is only possible when not blocked, not held and the hold timer is back at
        // zero.
        if (!blocked && timer <= 1.1754944E-38f && !grabbed && (bool)Camera.main)
        {
            bool flag = false;
            Touch[] touches = Input.touches;
            foreach (Touch touch in touches)
            {
                if ((touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved) && !fingers.Contains(touch.fingerId) && GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touch.position), out rayhit, 1000f))
                {
                    flag = true;
                    touchPosition = touch.position;
                    fingerId = touch.fingerId;
                    fingers.Add(touch.fingerId);
                    break;
                }
            }
            if (flag)
            {
                grabbed = true;
                throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, 0f, 0f));
                float num = MTran.position.y - rollMargin;
                if ((bool)GameStatusSingleplayer.instance.StartPlatform)
                {
                    Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                    Plane plane = new Plane(startPlatform.up, startPlatform.position);
                    num = plane.GetDistanceToPoint(MTran.position);
                    // The height above the start platform is corrected by a fixed offset plus
                    // rollMargin; the ball only lifts off and follows the finger when clearly
                    // above the platform, otherwise it rolls.
                    num -= 0.5052238f + rollMargin;
                }
                if (num > 0f)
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
                prevTime = 0.0;
            }
        }
        bool flag2 = false;
        bool flag3 = false;
        float num2 = 0f;
        float deltaTime = 0f;
        if (fingerId > -1)
        {
            Touch[] touches = Input.touches;
            foreach (Touch touch2 in touches)
            {
                if (touch2.fingerId == fingerId)
                {
                    flag2 = true;
                    touchPosition = touch2.position;
                    num2 = touch2.deltaPosition.magnitude;
                    deltaTime = touch2.deltaTime;
                    if (touch2.phase == TouchPhase.Ended || touch2.phase == TouchPhase.Canceled)
                    {
                        flag3 = true;
                    }
                    // Moves under one pixel count as stationary; three such frames in a row
                    // release the ball as a Stop throw.
                    if (touch2.phase == TouchPhase.Stationary || num2 < 1f)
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
        if (!blocked && flag2 && grabbed)
        {
            Vector3 vector = touchPosition;
            float num3 = (touchPosition.y - start_y) / (float)Screen.height;
            // This depth is overwritten below before use, so the ball follows the finger at the
            // grab depth.
            vector.z = start_z + (num3 + timer) * 7f;
            throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, num2, deltaTime));
            shootPlane.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touchPosition), out rayhit, 1000f);
            target = rayhit.point;
            vector.z = start_z;
            Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
            Vector3 vector3 = target - grab_point;
            float num4 = vector2.y - rollMargin;
            if ((bool)GameStatusSingleplayer.instance.StartPlatform)
            {
                Transform startPlatform2 = GameStatusSingleplayer.instance.StartPlatform;
                Plane plane2 = new Plane(startPlatform2.up, startPlatform2.position);
                num4 = plane2.GetDistanceToPoint(vector2);
                num4 -= 0.5052238f + rollMargin;
            }
            if (num4 > 0f && !MRigidbody.isKinematic && !blocked)
            {
                MRigidbody.isKinematic = true;
                timer = 0f;
                grab_point = MTran.position;
                if (!PlayerData.Instance.IsMute)
                {
                    MusicManager.Instance.PlayClip(AudioType.ThrowBall, MRigidbody.position);
                }
                // Once lifted, the ball ignores nearby Barrier and Default colliders within 5
                // units so they cannot block the drag; the ignore is never undone here.
                Collider[] array = UnityEngine.Physics.OverlapSphere(MRigidbody.position, 5f, (1 << LayerMask.NameToLayer("Barrier")) | (1 << LayerMask.NameToLayer("Default")));
                Collider[] array2 = array;
                foreach (Collider other in array2)
                {
                    UnityEngine.Physics.IgnoreCollision(GetComponent<Collider>(), other);
                }
                prev_point = touchPosition;
            }
            if (MRigidbody.isKinematic)
            {
                vector2.x = Mathf.Lerp(vector2.x, grab_point.x, 0.5f);
                // Lerp with 1 keeps the grab point z, so swiping up moves the ball forward only
                // through the target-direction offset below.
                vector2.z = Mathf.Lerp(vector2.z, grab_point.z, 1f);
                vector2 += Vector3.Normalize(vector3) * num3 * 10f;
                vector2.y += timer * (1f - num3) * 2f;
                MTran.position = Vector3.Slerp(MTran.position, vector2, delayFingerPos);
            }
            else
            {
                // While still on the platform the ball only slides sideways toward the finger.
                Vector3 velocity = (vector2 - MTran.position) * 6f;
                velocity.y = 0f;
                velocity.z = 0f;
                MRigidbody.velocity = velocity;
            }
            if (MRigidbody.isKinematic && timer > 0.1f)
            {
                if ((num2 <= 1.1754944E-38f && !flag2) || stationaryFrame >= 3)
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
        if (flag3)
        {
            if (!blocked && grabbed)
            {
                throwType = ThrowType.Normal;
                Throw();
            }
            // A release without a throw discards the recorded swipe so the next grab starts clean.
            if (!thrown)
            {
                throwingCurve.Clear();
            }
        }
        if (MRigidbody.isKinematic && !powershot)
        {
            CheckPowershot();
        }
        // Holding for more than 0.5 s forces a weak failed throw.
        if (MRigidbody.isKinematic && timer > 0.5f)
        {
            throwFail = true;
            throwType = ThrowType.Fail;
            Throw();
            Debug.Log("发射4,失败的发射");
        }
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
                Vector3 position = Camera.main.GetComponent<Transform>().position - MTran.position;
                position = MTran.position + position.normalized;
                if (null != fxFlare)
                {
                    fxFlare.transform.position = position;
                }
            }
            // The flare fades over powershotFadeTime in real time, driven by the curve evaluated
            // from 0 to 1.
            if (!Main.instance.IsPause && powershotFadeTimer > 0f)
            {
                float t = powershotFadeTimer / powershotFadeTime;
                float num5 = powershotFadeAnim.Evaluate(1f - t);
                if ((bool)fxFlare)
                {
                    fxFlare.GetComponent<Renderer>().material.color = Color.white * num5;
                    fxFlare.GetComponent<Renderer>().material.SetColor("_TintColor", Color.white * num5);
                }
                powershotFadeTimer -= GameStatusSingleplayer.realtimeDelta;
            }
            // Updated every frame so the Down test always compares with the previous frame.
            prev_point = touchPosition;
            if (flag3)
            {
                // The finger is released only after this frame's processing so a release in the
                // same frame still throws.
                fingerId = -1;
            }
        }
        catch
        {
            Debug.LogError("Error222222");
        }
    }

    /// <summary>
    /// Mouse version of UpdateForAndroid; the mouse always uses finger id 2 while the check above
    /// looks for 0.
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
        if (!blocked && timer <= 1.1754944E-38f && !grabbed && (bool)Camera.main)
        {
            bool flag = false;
            if (Input.GetMouseButtonDown(0))
            {
                Ray ray = Camera.main.ScreenPointToRay(touchPosition);
                if (!fingers.Contains(0) && GetComponent<Collider>().Raycast(ray, out rayhit, 100f))
                {
                    flag = true;
                    touchPosition = Input.mousePosition;
                    fingerId = 2;
                    fingers.Add(fingerId);
                }
            }
            if (flag)
            {
                grabbed = true;
                throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, 0f, 0f));
                float num = MTran.position.y - rollMargin;
                if ((bool)GameStatusSingleplayer.instance.StartPlatform)
                {
                    Transform startPlatform = GameStatusSingleplayer.instance.StartPlatform;
                    Plane plane = new Plane(startPlatform.up, startPlatform.position);
                    num = plane.GetDistanceToPoint(MTran.position);
                    num -= 0.5052238f + rollMargin;
                }
                if (num > 0f)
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
        bool flag2 = false;
        bool flag3 = false;
        float prevLength = 0f;
        float deltaTime = 0f;
        if (fingerId > -1)
        {
            if (fingerId == 2)
            {
                flag2 = true;
                touchPosition = Input.mousePosition;
                // This is the mouse position's distance from the screen origin, not a per-frame
                // movement, so it is never zero while held at a point away from the origin.
                prevLength = Input.mousePosition.magnitude;
                if (Input.GetMouseButtonUp(0))
                {
                    flag3 = true;
                }
            }
        }
        if (!blocked && flag2 && grabbed)
        {
            Vector3 vector = touchPosition;
            float num2 = (touchPosition.y - start_y) / (float)Screen.height;
            vector.z = start_z + (num2 + timer) * 7f;
            throwingCurve.Add(new Point(touchPosition, Time.realtimeSinceStartup, prevLength, deltaTime));
            shootPlane.GetComponent<Collider>().Raycast(Camera.main.ScreenPointToRay(touchPosition), out rayhit, 1000f);
            target = rayhit.point;
            vector.z = start_z;
            Vector3 vector2 = Camera.main.ScreenToWorldPoint(vector);
            Vector3 vector3 = target - grab_point;
            float num3 = vector2.y - rollMargin;
            if ((bool)GameStatusSingleplayer.instance.StartPlatform)
            {
                Transform startPlatform2 = GameStatusSingleplayer.instance.StartPlatform;
                Plane plane2 = new Plane(startPlatform2.up, startPlatform2.position);
                num3 = plane2.GetDistanceToPoint(vector2);
                num3 -= 0.5052238f + rollMargin;
            }
            if (num3 > 0f && !MRigidbody.isKinematic && !blocked)
            {
                MRigidbody.isKinematic = true;
                timer = 0f;
                grab_point = MTran.position;
                if (!PlayerData.Instance.IsMute)
                {
                    MusicManager.Instance.PlayClip(AudioType.ThrowBall, MRigidbody.position);
                }
                Collider[] array = UnityEngine.Physics.OverlapSphere(MRigidbody.position, 5f, (1 << LayerMask.NameToLayer("Barrier")) | (1 << LayerMask.NameToLayer("Default")));
                Collider[] array2 = array;
                foreach (Collider other in array2)
                {
                    UnityEngine.Physics.IgnoreCollision(GetComponent<Collider>(), other);
                }
                prev_point = touchPosition;
            }
            if (MRigidbody.isKinematic)
            {
                vector2.x = Mathf.Lerp(vector2.x, grab_point.x, 0.5f);
                vector2.z = Mathf.Lerp(vector2.z, grab_point.z, 1f);
                vector2 += Vector3.Normalize(vector3) * num2 * 10f;
                vector2.y += timer * (1f - num2) * 2f;
                MTran.position = Vector3.Slerp(MTran.position, vector2, delayFingerPos);
            }
            else
            {
                Vector3 velocity = (vector2 - MTran.position) * 6f;
                velocity.y = 0f;
                velocity.z = 0f;
                MRigidbody.velocity = velocity;
            }
            if (MRigidbody.isKinematic && timer > 0.1f)
            {
                if ((prevLength <= 1.1754944E-38f && !flag2) || stationaryFrame >= 3)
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
        if (flag3)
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
            float num4 = powershotFadeAnim.Evaluate(1f - t);
            if (fxFlare != null)
            {
                // sharedMaterial changes the flare material asset for every user of it, unlike the
                // Android path which uses a per-renderer copy.
                fxFlare.GetComponent<Renderer>().sharedMaterial.color = Color.white * num4;
                fxFlare.GetComponent<Renderer>().sharedMaterial.SetColor("_TintColor", Color.white * num4);
            }
            powershotFadeTimer -= GameStatusSingleplayer.realtimeDelta;
        }
        prev_point = touchPosition;
        if (flag3)
        {
            fingerId = -1;
        }
    }
}
