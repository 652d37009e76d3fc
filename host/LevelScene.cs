// The level scenes "level{stage}-{level}" (one layout for every level name) and the "loading"
// scene, built in code as the editor's scenes hold them: camera, start platform, shoot plane, ball
// spawn points and the ball prefab, one of each kind of object the level scripts drive, the
// result, menu, tips and endless panels, the pay bar and the in-level level select.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static Host.Build;

namespace Host
{
    static class LevelScene
    {
        public static void CreateLoading(string sceneName)
        {
            Transform canvas = Ui("Canvas", null, true, Screen.width, Screen.height).transform;
            GameObject loadingObj = Ui("LoadingObj", canvas, false);
            Transform icon = Ui("LoadingIcon", loadingObj.transform).transform;
            LoadingRotate rotate = icon.gameObject.AddComponent<LoadingRotate>();
            Set(rotate, "rotateVec", Vector3.forward);
            Set(rotate, "angle", -5f);
            SceneLoading loading = Obj("SceneLoading").AddComponent<SceneLoading>();
            Set(loading, "loadingObj", loadingObj);
            Set(loading, "loadIconTran", icon);
            LoadingText text = Obj("LoadingText").AddComponent<LoadingText>();
            Set(text, "loadingText", Label("LoadingLabel", loadingObj.transform, "loading"));
        }

        /// <summary>A physical object of the level: collider, body resting until struck, blank art.</summary>
        static GameObject Body(string name, Vector3 position, bool box = true)
        {
            GameObject go = Obj(name);
            go.transform.position = position;
            if (box) go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 0.5f);
            else go.AddComponent<SphereCollider>();
            go.AddComponent<Rigidbody>();
            Art(go);
            return go;
        }

        static T Can<T>(string name, Vector3 position, DynamicObjectType type, int score, bool required) where T : DynamicObject
        {
            T can = Body(name, position).AddComponent<T>();
            can.type = type;
            can.BaseScore = score;
            can.IsRequiredRegister = required;
            return can;
        }

        static GameObject Trigger(string name, Vector3 position, Vector3 size)
        {
            GameObject go = Obj(name);
            go.transform.position = position;
            BoxCollider c = go.AddComponent<BoxCollider>();
            c.size = size;
            c.isTrigger = true;
            return go;
        }

        /// <summary>A popup prefab whose text sits on the root or on a child.</summary>
        public static GameObject Popup(string name, bool textOnChild)
        {
            return Prefab(name, go =>
            {
                GameObject textGo = textOnChild ? Obj("Text", go.transform) : go;
                textGo.AddComponent<TextMesh>();
                go.AddComponent<DestroyInTime>().m_life = 2f;
            });
        }

        static GameObject Effect(string name)
        {
            return Prefab(name, go => go.AddComponent<DestroyInTime>().m_life = 2f);
        }

        static GameObject BallPrefab()
        {
            return Prefab("Ball", go =>
            {
                go.tag = "ball";
                go.layer = LayerMask.NameToLayer("Balls");
                go.AddComponent<SphereCollider>();
                go.AddComponent<Rigidbody>();
                Art(go);
                go.AddComponent<AudioSource>().clip = new AudioClip("ballOnBall");
                go.AddComponent<BallHitSound>();
                Ball ball = go.AddComponent<Ball>();
                ball.type = DynamicObjectType.Ball;
                ball.BaseScore = 1000;
                ball.powershotFadeAnim = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
                ball.fxFlare = Obj("FxFlare", go.transform, false);
                Art(ball.fxFlare);
                ball.fxHit = Obj("FxHit", go.transform, false);
                ball.fxTrail = Obj("FxTrail", go.transform, false);
                ball.fxTrail.AddComponent<TrailRenderer>();
            });
        }

        public static void Create(string sceneName)
        {
            GameObject cam = Obj("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(-2.7f, 1.5f, -28f);
            cam.AddComponent<Camera>();

            MainMenuScene.Sounds(Obj("MusicManager"));
            LevelConfig config = Obj("LevelConfig").AddComponent<LevelConfig>();

            GameObject platform = Obj("StartPlatform");
            platform.transform.position = new Vector3(-2.7f, -0.75f, -18.56f);
            platform.AddComponent<BoxCollider>().size = new Vector3(8f, 0.1f, 3f);
            GameObject shootPlane = Obj("ShootPlane");
            shootPlane.AddComponent<BoxCollider>().size = new Vector3(80f, 60f, 0.1f);

            GameStatusSingleplayer status = Obj("GameStatus").AddComponent<GameStatusSingleplayer>();
            status.StartPlatform = platform.transform;
            status.shootPlane = shootPlane;
            status.floorHeight = -1f;

            LevelSpawner spawner = Obj("LevelSpawner").AddComponent<LevelSpawner>();
            spawner.PowerBallEffect = Effect("PowerBallEffect");
            spawner.BonusBallEffect = Effect("BonusBallEffect");
            spawner.ToxicCanEffect = Effect("ToxicCanEffect");
            spawner.ExplosiveCanEffect = Effect("ExplosiveCanEffect");
            spawner.AddScoreEffectForBall = Popup("BallScorePopup", false);
            spawner.AddScoreEffectForCan = Popup("CanScorePopup", true);

            GameObject mainGo = Obj("Main");
            Main main = mainGo.AddComponent<Main>();
            Set(main, "ballPrefabs", BallPrefab().GetComponent<Ball>());
            Set(main, "ballSpawnForceDir", Vector3.forward);
            Set(main, "ballSpawnForce", 0f);
            List<Transform> points = new List<Transform>();
            for (int i = 0; i < 5; i++)
            {
                Transform p = Obj("BallSpawnPoint" + i).transform;
                p.position = new Vector3(-0.495f - 1.1f * i, -0.101f, -18.56f);
                points.Add(p);
            }
            Set(main, "ballSpawnPointTransList", points);

            // One of each object the level scripts drive.
            Can<NormalCan>("NormalCan", new Vector3(-1.5f, 0.5f, 0), DynamicObjectType.Can, 100, true);
            ExplosiveCan explosive = Can<ExplosiveCan>("ExplosiveCan", new Vector3(0, 0.5f, 0), DynamicObjectType.ExplosiveCan, 100, true);
            Obj("Fragment", explosive.transform, false);
            Can<BonusCan>("BonusCan", new Vector3(1.5f, 0.5f, 0), DynamicObjectType.BonusCan, 100, true).ExtraBall = true;
            Can<ToxicCan>("ToxicCan", new Vector3(7f, 0.5f, 0), DynamicObjectType.ToxicCan, -3000, false);
            Can<WoodBlock>("WoodBlock", new Vector3(-3f, 0.5f, 0), DynamicObjectType.Can, 50, false);
            Body("Stone", new Vector3(4f, 0.5f, 0)).tag = "Stone";
            GameObject destructible = Body("Destructible", new Vector3(-4.5f, 0.5f, 0));
            destructible.tag = "Destructible";
            Destructible d = destructible.AddComponent<Destructible>();
            d.breakForce = 5f;
            GameObject shard = Obj("Shard", destructible.transform);
            shard.AddComponent<MeshCollider>();
            shard.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            shard.AddComponent<Rigidbody>().isKinematic = true;
            Art(shard);
            shard.AddComponent<PropSolid>();

            Mechanics(spawner);
            Interface(config);
        }

        static void Mechanics(LevelSpawner spawner)
        {
            GameObject conveyorGo = Trigger("Conveyor", new Vector3(0, -3f, 5f), new Vector3(6f, 1f, 2f));
            Conveyor conveyor = conveyorGo.AddComponent<Conveyor>();
            conveyor.UpTrack = Obj("UpTrack", conveyorGo.transform);
            conveyor.DownTrack = Obj("DownTrack", conveyorGo.transform);
            Art(conveyor.UpTrack);
            Art(conveyor.DownTrack);
            conveyor.WheelList = new List<GameObject> { Obj("Wheel", conveyorGo.transform) };

            Body("Crate", new Vector3(0, -2.5f, 5f));
            // Across the balls' flight from the platform to the cans.
            WindArea wind = Trigger("WindArea", new Vector3(-1f, 3f, -5f), new Vector3(10f, 8f, 30f)).AddComponent<WindArea>();
            wind.particleSystems = new[] { Obj("WindParticles", wind.transform).AddComponent<ParticleSystem>() };
            wind.forceMin = new Vector3(10000f, 0, 0);
            wind.forceMax = new Vector3(12000f, 0, 0);

            Obj("GravitySensor").AddComponent<GravitySensor>();

            GameObject mover = Obj("Mover");
            UpDown upDown = mover.AddComponent<UpDown>();
            upDown.posList = new[] { Waypoint("MoverBottom", new Vector3(5f, 0, 2f)), Waypoint("MoverTop", new Vector3(5f, 2f, 2f)) };

            GameObject rect = Obj("PlatformRect");
            rect.tag = "platform_rect";
            UpDown rectMover = rect.AddComponent<UpDown>();
            rectMover.posList = new[] { Waypoint("RectBottom", new Vector3(-5f, 0, 2f)), Waypoint("RectTop", new Vector3(-5f, 3f, 2f)) };
            rectMover.enabled = false;

            GameObject trashGo = Trigger("TrashCan", new Vector3(3f, -2f, 4f), new Vector3(2f, 1f, 2f));
            TrashCan trash = trashGo.AddComponent<TrashCan>();
            trash.scorePopup = Popup("TrashScorePopup", false);

            GameObject switchGo = Body("Switch", new Vector3(-6f, 1f, 1f));
            Switch sw = switchGo.AddComponent<Switch>();
            sw.isSwitch = true;
            sw.switchList = new[] { rect };
            sw.isSpawn = true;
            sw.spawnList = new[] { trashGo };
            sw.isPlay = true;
            sw.con = conveyor;
            Body("TriggerBall", new Vector3(-6f, 3f, 1f), false).tag = "triggerBall";

            Trigger("Killer", new Vector3(0, -6f, 0), new Vector3(30f, 1f, 30f)).AddComponent<PuszkaKiller>();
            Body("FixedBody", new Vector3(6f, 0.5f, 3f)).AddComponent<FixRigidbodyPosition>();

            Transform canvas = Ui("GuideCanvas", null).transform;
            FingerGuide guide = Obj("FingerGuide").AddComponent<FingerGuide>();
            GameObject guideRoot = Ui("FingerGuideRoot", canvas, false);
            Set(guide, "root", guideRoot);
            Set(guide, "arrowImg", Img("GuideArrow", guideRoot.transform));
            Set(guide, "fingerImg", Img("GuideFinger", guideRoot.transform));
            Set(guide, "startPoint", Waypoint("GuideStart", new Vector3(0, -300f, 0)));
            Set(guide, "endPoint", Waypoint("GuideEnd", new Vector3(0, 300f, 0)));

            GameObject light = Obj("Light");
            light.AddComponent<Light>();
            light.AddComponent<LightStartAni>();

            // Effects.
            Obj("Spinner").AddComponent<Rotate>();
            Circle circle = Obj("Circler").AddComponent<Circle>();
            circle.transform.position = new Vector3(1f, 0, 10f);
            circle.Center = Waypoint("CircleCenter", new Vector3(0, 0, 10f));
            GameObject curveGo = Obj("AlphaCurve");
            Art(curveGo);
            curveGo.AddComponent<AlphaAnimInCurve>().m_AlphaCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0));
            GameObject linearGo = Obj("AlphaLinear");
            Art(linearGo);
            linearGo.AddComponent<AlphaLinerAnim>();
            GameObject particles = Obj("Particles");
            particles.AddComponent<ParticleSystem>();
            particles.AddComponent<ParticleFade>();
            Obj("TimedDestroy").AddComponent<DestroyInTime>().m_life = 2f;
            Obj("ScorePopupAnim").AddComponent<PopupAnim>().m_speed = 2f;
            Obj("ScorePopupDestroy").AddComponent<Animator>().gameObject.AddComponent<ScorePopupDestroy>();
            GameObject popUpGo = Ui("PopUpPanel", canvas);
            popUpGo.transform.localPosition = new Vector3(200f, 300f, 0);
            PopUp popUp = popUpGo.AddComponent<PopUp>();
            Btn("PopUpOpenBtn", canvas, () => popUp.Open());
            Btn("PopUpCloseBtn", canvas, () => popUp.Close());
            GameObject sound = Obj("AmbientSound");
            sound.AddComponent<AudioSource>();
            sound.AddComponent<CustomAudioSource>().data.audioClips = Clips("ambient", 1);
            GameObject fader = Obj("MusicFader");
            fader.AddComponent<AudioSource>().clip = new AudioClip("fade");
            fader.AddComponent<AudioFader>().audioVolume = 1f;
        }

        static Transform Waypoint(string name, Vector3 position)
        {
            Transform t = Obj(name).transform;
            t.position = position;
            return t;
        }

        /// <summary>A panel that slides in from one screen height above.</summary>
        static GameObject Panel(string name, Transform parent, bool active)
        {
            GameObject go = Ui(name, parent, active, Screen.width, Screen.height);
            go.transform.localPosition = new Vector3(0, Screen.height, 0);
            return go;
        }

        static void Interface(LevelConfig config)
        {
            Transform canvas = Ui("Canvas", null, true, Screen.width, Screen.height).transform;
            GameObject raGo = Obj("ResultAccounts");
            ResultAccounts ra = raGo.AddComponent<ResultAccounts>();
            ra.TimeScaleValue = 0f;
            ra.LoadingImg = Img("LevelLoadingImg", canvas, false);
            Set(ra, "blurImg", Img("BlurImg", canvas));
            Btn("PauseBtn", canvas, () => ra.Pause());

            // Victory.
            GameObject victoryGo = Ui("VictoryUI", canvas);
            GameObject vRoot = Panel("VictoryPanel", victoryGo.transform, false);
            VictoryUI victory = victoryGo.AddComponent<VictoryUI>();
            Set(victory, "rootUI", vRoot.transform);
            Set(victory, "TotalScoreText", Label("TotalScore", vRoot.transform));
            Set(victory, "CurLevelText", Label("VictoryLevel", vRoot.transform));
            Set(victory, "LevelScoreText", Label("LevelScore", Ui("LevelScoreRow", vRoot.transform, false).transform));
            Set(victory, "RemainBallText", Label("RemainBallScore", Ui("RemainBallRow", vRoot.transform, false).transform));
            Image[] stars = new Image[3];
            for (int i = 0; i < 3; i++) stars[i] = Img("VictoryStar" + (i + 1), vRoot.transform, false);
            Set(victory, "stars", stars);
            ra.hpText = Label("StaminaReward", vRoot.transform);
            Btn("VictoryReplayBtn", vRoot.transform, () => ra.ReplayCurrentLevel());
            Btn("VictoryNextBtn", vRoot.transform, () => ra.GotoNextLevel());
            Btn("VictoryHomeBtn", vRoot.transform, () => ra.GoBackMainUI());

            // Fail.
            GameObject failGo = Ui("FailUI", canvas);
            GameObject fRoot = Panel("FailPanel", failGo.transform, false);
            FailUI fail = failGo.AddComponent<FailUI>();
            Set(fail, "rootUI", fRoot.transform);
            Label("FailTitle", fRoot.transform, "失败");
            Btn("FailReplayBtn", fRoot.transform, () => ra.ReplayCurrentLevel());
            Btn("FailHomeBtn", fRoot.transform, () => ra.GoBackMainUI());

            // Endless.
            GameObject endlessGo = Ui("EndlessUI", canvas);
            GameObject eRoot = Panel("EndlessPanel", endlessGo.transform, false);
            GameObject eContent = Ui("EndlessFail", eRoot.transform, false);
            GameObject curScoreUi = Ui("CurScoreUI", canvas, false);
            EndlessUI endless = endlessGo.AddComponent<EndlessUI>();
            Set(endless, "rootUI", eRoot.transform);
            Set(endless, "CurScoreUI", curScoreUi.transform);
            Set(endless, "HighRecord", Label("EndlessRecord", eContent.transform));
            Set(endless, "TotalScore", Label("EndlessTotal", eContent.transform));
            Set(endless, "CurScore", Label("EndlessScore", curScoreUi.transform, "0"));
            Set(endless, "CurMult", Label("EndlessMultiplier", Ui("MultiplierBadge", curScoreUi.transform, false).transform));
            Btn("EndlessReplayBtn", eContent.transform, () => ra.ReplayCurrentLevel());
            Btn("EndlessHomeBtn", eContent.transform, () => ra.GoBackMainUI());

            // Menu.
            GameObject menuGo = Ui("MenuUI", canvas);
            GameObject mRoot = Panel("MenuPanel", menuGo.transform, true);
            MenuUI menu = menuGo.AddComponent<MenuUI>();
            Set(menu, "rootUI", mRoot.transform);
            Set(menu, "MusicOn", new Sprite { name = "MusicOn" });
            Set(menu, "MusicOff", new Sprite { name = "MusicOff" });
            Set(menu, "Music", Img("MenuMusicIcon", mRoot.transform));
            Btn("ResumeBtn", mRoot.transform, () => ra.Play());
            Btn("MenuMuteBtn", mRoot.transform, () => ra.Mute());
            Btn("MenuReplayBtn", mRoot.transform, () => ra.ReplayCurrentLevel());
            Btn("MenuHomeBtn", mRoot.transform, () => ra.GoBackMainUI());

            // Tips and revive.
            GameObject tipsGo = Ui("TipsUI", canvas);
            GameObject tRoot = Panel("TipsPanel", tipsGo.transform, false);
            GameObject revive = Ui("RevivePanel", canvas, false);
            TipsUI tips = tipsGo.AddComponent<TipsUI>();
            Set(tips, "rootUI", tRoot.transform);
            Set(tips, "maskGo", Ui("TipsMask", canvas, false));
            Set(tips, "resurgenceUI", revive.transform);
            GameObject tipsCamera = Obj("TipsCamera", null, false);
            Set(tips, "tipsCamera", tipsCamera.transform);
            GameObject[] tipCans = new GameObject[3];
            string[] canNames = { "TipExplosiveCan", "TipBonusCan", "TipToxicCan" };
            for (int i = 0; i < 3; i++)
            {
                tipCans[i] = Obj(canNames[i], tipsCamera.transform, false);
                tipCans[i].AddComponent<TipsRotate>();
            }
            Set(tips, "Cans", tipCans);
            Set(tips, "timer", Label("ReviveTimer", revive.transform));
            Set(tips, "titleText", Label("TipsTitle", tRoot.transform));
            Set(tips, "hintText", Label("TipsHint", tRoot.transform));
            Btn("TipsCloseBtn", tRoot.transform, () => ra.CloseTips());
            Btn("ReviveBtn", revive.transform, () => tips.Replay());
            Btn("ReviveCloseBtn", revive.transform, () => tips.CloseResurgenceUI());

            // The pay bar with the in-level props.
            GameObject payGo = Ui("PayBar", canvas);
            PayFunction pay = payGo.AddComponent<PayFunction>();
            pay.BonusBallCount = Label("BonusBallCount", Btn("BonusBallBtn", payGo.transform, () => pay.Boncus()).transform);
            pay.PowerBallCount = Label("PowerBallCount", Btn("PowerBallBtn", payGo.transform, () => pay.Power()).transform);
            pay.BigBallCount = Label("BigBallCount", Btn("BigBallBtn", payGo.transform, () => pay.Big()).transform);
            Set(pay, "tooltip", MainMenuScene.MakeTooltip("PayTooltip", canvas));
            pay.Mask = Ui("PayMask", canvas, false);
            pay.buyPanelTs = Ui("PayBuyPanel", canvas, false);
            pay.buyPanelTs.transform.localScale = Vector3.zero;
            pay.contentText = Label("PayContentText", pay.buyPanelTs.transform);
            Btn("PayConfirmBtn", pay.buyPanelTs.transform, () => pay.BuyBall());
            Btn("PayCloseBtn", pay.buyPanelTs.transform, () => pay.CloseBuyInformUI());

            ra.PayFunction = payGo.transform;
            ra.PayFunctionInstance = pay;
            ra.LevelSelectInstance = MainMenuScene.MakeLevelSelect(canvas);
            Set(ra, "VictoryUI", victoryGo);
            Set(ra, "FailUI", failGo);
            Set(ra, "EndlessUI", endlessGo);
            Set(ra, "MenuUI", menuGo);
            Set(ra, "TipsUI", tipsGo);
        }
    }
}
