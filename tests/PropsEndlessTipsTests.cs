/*
 * Plays scenes through scripted taps, drags, hits and waits to check in-level props, endless mode
 * and the one-time tips for new can types. Prop counts come from PlayerData, and the prop flags
 * live in the pay logic reached through ResultAccounts. A prop with none held opens the pay
 * dialog, and it is granted only when the SDK's paid callback runs. The endless tests share
 * StartEndless, which starts the first endless level from a save with stage 1 fully starred.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>In-level props, endless mode and the new-can tips.</summary>
    public class PropsEndlessTipsTests : HostTest
    {
        /// <summary>
        /// Holds the one-shot power and big ball flags that the next throw consumes.
        /// </summary>
        static PayFunction Pay { get { return ResultAccounts.instanse.PayFunctionInstance; } }
        static int Balls { get { return global::Main.instance.Balls; } }

        [Fact]
        public void ABonusBallFromTheBackpackAddsABallAtAFreeSpawnPoint()
        {
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 2);
            GameHost.Start();
            EnterLevel(1, 1);
            // With two held, one tap adds a fourth ball, shows 1 left on the button and takes one
            // from the saved backpack.
            Assert.Contains("BonusBallCount: 2", Screen());
            Run("tap BonusBallBtn");
            Assert.Equal(4, Balls);
            Assert.Contains("BonusBallCount: 1", Screen());
            Assert.Equal(1, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            GameObject added = Simulation.SceneObjects.Where(g => g.name == "Ball(Clone)").Last();
            // The newest ball clone is expected on BallSpawnPoint3.
            Assert.Equal(Find("BallSpawnPoint3").transform.position, added.transform.position);

            // At four balls a second tap is refused with the cap tooltip and the count stays 4.
            Run("tap BonusBallBtn");
            Assert.Equal(4, Balls);
            Assert.Contains("PayTooltipText: 提示：最多同时存在4个球", Screen());
        }

        [Fact]
        public void PowerAndBigBallsChangeTheNextThrow()
        {
            SavedProgress(1, 12);
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.PowerBall, 1);
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BigBall, 1);
            GameHost.Start();
            EnterLevel(1, 1);
            Run("tap PowerBallBtn");
            Assert.True(Pay.isPowerBall);
            GameObject first = Find("Ball(Clone)");
            Run("drag Ball(Clone) 0 600");
            // The throw spends the power flag and gives that ball powershot state and mass 5.
            Assert.True(first.GetComponent<Ball>().IsPowershot());
            Assert.Equal(5f, first.GetComponent<Rigidbody>().mass);
            Assert.False(Pay.isPowerBall);

            Run("tap BigBallBtn");
            Assert.True(Pay.isBigBall);
            GameObject second = Find("Ball(Clone)#2");
            Run("drag Ball(Clone)#2 0 600");
            Assert.Equal(2f, second.GetComponent<Rigidbody>().mass);
            // Right after the big-ball throw, time runs at 0.2 and the mass is 2; half a second
            // later the ball has grown to scale 1.5 and time is back to normal.
            Assert.Equal(0.2f, Time.timeScale);
            Run("wait 0.5");
            Assert.Equal(1.5f, second.transform.localScale.x, 3);
            Assert.Equal(1f, Time.timeScale);
            // The power ball shows again once its effect has run.
            Run("wait 1");
            Assert.True(first.GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void AtMostThreePropsALevel()
        {
            PlayerData.Instance.AddBackpackGoods(BackpackGoodsType.BonusBall, 5);
            GameHost.Start();
            EnterLevel(1, 1);
            Run("tap BonusBallBtn", "drag Ball(Clone) 0 600", "tap BonusBallBtn", "drag Ball(Clone)#2 0 600", "tap BonusBallBtn");
            // Five held: three taps, each followed by a throw, leave 2.
            Assert.Equal(2, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Run("drag Ball(Clone)#3 0 600", "tap BonusBallBtn");
            // The fourth tap is refused with the per-level limit tooltip and the count stays at 2.
            Assert.Contains("PayTooltipText: 提示：单次闯关只能使用3次道具", Screen());
            Assert.Equal(2, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
        }

        [Fact]
        public void WithNonePurchaseIsAskedOfTheSdkAndOnlyAPaidAnswerGrantsIt()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            Run("tap BonusBallBtn");
            Assert.True(Shown("PayBuyPanel"));
            Assert.Contains("道具名称：奖励球", Screen());
            // The pay dialog pauses the game while it is open.
            Assert.True(global::Main.instance.IsPause);
            Run("tap PayConfirmBtn");
            // Confirming only sends a fixed-pay request with product code 3; no prop and no extra
            // ball arrive until the paid callback runs.
            Assert.Equal(new[] { "unityCallSdkFixedPay 3 203.0.113.10:9001/recharge" }, AndroidJavaObject.Calls);
            Assert.Equal(0, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Assert.Equal(3, Balls);

            ((SDK360)SDKManager.Instance.SDK).onPaySuccess("");
            Assert.Equal(1, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Assert.False(global::Main.instance.IsPause);
        }

        /// <summary>Stage 1 done, its endless mode open; the first endless level started from its card.</summary>
        static void StartEndless()
        {
            // Progress at stage 2 plus three stars on all 20 levels of stage 1 is the save this
            // endless entry relies on.
            SavedProgress(2, 1);
            for (int l = 1; l <= 20; l++) PlayerData.Instance.SetCurrentStageAndLevelStars(1, l, 3);
            GameHost.Start();
            Run("tap PlayBtn", "tap EndlessBtn1", "wait 3");
            Assert.Equal("level1-1", Application.loadedLevelName);
            Assert.Equal(GameMode.Endless, Game.Instance.CurrentMode);
        }

        [Fact]
        public void EndlessPlayScoresTheMultiplierAndChainsLevels()
        {
            StartEndless();
            // Entering endless leaves stamina at the starting 50 and hides the pay bar.
            Assert.Equal(50, PlayerData.Instance.Stamina);
            Assert.False(Shown("PayBar"));
            Assert.Contains("EndlessScore: 0", Screen());
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) NormalCan");
            // The newline keeps a score of 10 or more from matching; Until polls because the score
            // may change after the hit.
            Assert.True(Until(() => Screen().Contains("EndlessScore: 1\n")));

            // The blast throws the bonus can off too.
            Run("hit Ball(Clone) ExplosiveCan");
            Assert.True(Until(() => Application.loadedLevelName == "level1-2"));
            // One ball cleared the level: the multiplier grows, the score carries on, a ball is given.
            Assert.Equal(2, PlayerData.Instance.EndlessMultiplier);
            Run("frames 1");
            Assert.Contains("EndlessMultiplier: X 2", Screen());
            Assert.Equal(3, Balls);
            int carried = EndlessModeData.Instance.CurrentStageTotalScoreRecord;
            Assert.Contains("EndlessScore: " + carried, Screen());
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) NormalCan");
            // With multiplier 2, a normal can now adds 2 to the carried score.
            Assert.True(Until(() => Screen().Contains("EndlessScore: " + (carried + 2) + "\n")));
        }

        [Fact]
        public void OutOfBallsTheReviveOfferCountsDownThenTheFailPanelKeepsTheRecord()
        {
            StartEndless();
            // Three throws, one of them hitting a can, bring up the revive offer.
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) NormalCan", "wait 4", "drag Ball(Clone) 0 600", "wait 4", "drag Ball(Clone) 0 600");
            Assert.True(Until(() => Shown("RevivePanel")));
            Assert.Contains("ReviveTimer: 10", Screen());
            Run("tap ReviveBtn");
            // Revive asks for product code 1; with no paid answer, the timer keeps running from 10
            // down to 5 after five seconds.
            Assert.Equal("unityCallSdkFixedPay 1 203.0.113.10:9001/recharge", AndroidJavaObject.Calls.Last());
            Run("wait 5");
            Assert.Contains("ReviveTimer: 5", Screen());
            Run("wait 5.1");
            Assert.False(Shown("RevivePanel"));
            // At zero the offer closes into the fail panel, the run's total of 1 becomes the stage
            // 1 record, and the multiplier is cleared to 0.
            Assert.True(Shown("EndlessFail"));
            Assert.Contains("EndlessTotal: 1", Screen());
            Assert.Contains("EndlessRecord: 1", Screen());
            Assert.Equal(1, PlayerData.Instance.GetCurrentStageHighestRecord(1));
            Assert.Equal(0, PlayerData.Instance.EndlessMultiplier);
        }

        [Fact]
        public void TheMultiplierGrowsOnOneBallClearsAndResetsOtherwise()
        {
            StartEndless();
            GameStatusSingleplayer status = GameStatusSingleplayer.instance;
            PlayerData.Instance.EndlessMultiplier = 3;
            status.BallsThrown = 1;
            // One ball thrown raises the multiplier by one (3 to 4); two balls set it back to 1,
            // not to the 0 a failed run leaves.
            status.updateEndlessMultiplier();
            Assert.Equal(4, PlayerData.Instance.EndlessMultiplier);
            status.BallsThrown = 2;
            status.updateEndlessMultiplier();
            Assert.Equal(1, PlayerData.Instance.EndlessMultiplier);
        }

        [Fact]
        public void NewCanTipsShowOnceOnTheirLevels()
        {
            SavedProgress(3, 1);
            GameHost.Start();
            // Level 1-5 shows the explosive-can tip and slows time while the tip is open; closing
            // it and waiting 1.2 s restores normal speed.
            EnterLevel(1, 5);
            Run("frames 1");
            Assert.True(Shown("TipsPanel"));
            Assert.True(Shown("TipExplosiveCan"));
            Assert.Contains("TipsTitle: 爆炸罐", Screen());
            Assert.True(Time.timeScale < 1);
            Run("tap TipsCloseBtn", "wait 1.2");
            Assert.False(Shown("TipsPanel"));
            Assert.Equal(1f, Time.timeScale);

            // Replaying the same level through the pause menu must not show the tip again.
            Run("key Escape", "wait 1.2", "tap MenuReplayBtn", "wait 1", "tap StartBtn", "wait 1");
            Assert.Equal("level1-5", Application.loadedLevelName);
            Run("frames 1");
            Assert.False(Shown("TipsPanel"));

            Run("key Escape", "wait 1.2", "tap MenuHomeBtn", "wait 3");
            EnterLevel(3, 1);
            Run("frames 1");
            // Stage 3 level 1 shows another can's tip, and level 1-2 shows none.
            Assert.Contains("TipsTitle: 毒气罐", Screen());
            Run("tap TipsCloseBtn", "wait 1.2", "key Escape", "wait 1.2", "tap MenuHomeBtn", "wait 3");
            EnterLevel(1, 2);
            Run("frames 1");
            Assert.False(Shown("TipsPanel"));
        }
    }
}
