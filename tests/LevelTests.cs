/*
 * Drives the game through HostTest's text commands from a fresh install. Each test starts the
 * host, reaches a level through menu taps or EnterLevel, throws and lands balls with drag and hit
 * commands, and then asserts on the printed screen, on PlayerData's saved values and on the
 * GameStatusSingleplayer instance. Tests with a second setup call Restart and GameHost.Start
 * again, so the later part runs on a new engine over the same prefs file. KnockRequiredCansDown is
 * the shared winning move for the victory, unlock and next-level tests.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Choosing and starting a level, throwing, winning, losing, the in-level menu.</summary>
    public class LevelTests : HostTest
    {
        /// <summary>
        /// Reads the static instance on each use, so after Restart or a new level it follows
        /// whichever instance is current.
        /// </summary>
        static GameStatusSingleplayer Status { get { return GameStatusSingleplayer.instance; } }

        /// <summary>Throws the first ball and strikes the three cans the level needs down.</summary>
        static void KnockRequiredCansDown()
        {
            // The 0 600 drag is the upward swipe used as a throw throughout these tests; the three
            // hits follow with no waiting, so callers wait for the victory with Until.
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) NormalCan", "hit Ball(Clone) ExplosiveCan", "hit Ball(Clone) BonusCan");
        }

        [Fact]
        public void ChoosingALevelAndStartingItTakesStaminaAndGoesThroughTheLoadingScreen()
        {
            GameHost.Start();
            // Opens the level panel without EnterLevel so its texts and prop choices can be
            // checked before anything is paid.
            Run("tap PlayBtn", "tap Stage1LevelsBtn", "tap Level1-1");
            string screen = Screen();
            Assert.Contains("SelectStageText: 1", screen);
            Assert.Contains("SelectLevelText: 1", screen);
            // On a fresh install the power ball prop is locked, and this label is shown for it.
            Assert.Contains("LockPowerBall: 5关解锁", screen);

            // Selecting the bonus ball charges 30 diamonds at once (50 to 20), and a second tap
            // refunds them, so the choice toggles.
            Run("tap PropSelectBonusBall");
            Assert.Contains("DiamondText: 20", Screen());
            Run("tap PropSelectBonusBall");
            Assert.Contains("DiamondText: 50", Screen());
            // The locked prop does nothing: no diamonds are taken and none is put in the backpack.
            Run("tap PropSelectPowerBall");
            Assert.Equal(50, PlayerData.Instance.Diamond);
            Assert.Equal(0, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.PowerBall));

            // Stamina is paid on start: the fresh install's 50 drops to 45, so a level costs 5.
            Run("tap StartBtn");
            Assert.Equal(45, PlayerData.Instance.Stamina);
            // The switch goes through the loading scene first; its label animates before the level
            // scene loads within the frame limit.
            Assert.Equal("loading", Application.loadedLevelName);
            Assert.True(Until(() => Screen().Contains("LoadingLabel: loading.."), 120));
            Assert.True(Until(() => Application.loadedLevelName == "level1-1", 200));
        }

        [Fact]
        public void TooFewDiamondsForAPropOpensTheDiamondOffer()
        {
            // Level 1-5 is unlocked here and 20 diamonds are too few for the power ball.
            SavedProgress(1, 5);
            PlayerData.Instance.Diamond = 20;
            GameHost.Start();
            Run("tap PlayBtn", "tap Stage1LevelsBtn", "tap Level1-5", "tap PropSelectPowerBall");
            // The offer opens in place of a charge: diamonds stay at 20 and the prop is not marked
            // selected.
            Assert.Contains("礼包名称：钻石", Screen());
            Assert.Equal(20, PlayerData.Instance.Diamond);
            Assert.False(Shown("SelectedPowerBall"));
        }

        [Fact]
        public void ASwipeThrowsABallAndAStruckCanThatFallsOffScores()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            // The level's balls are found by their clone name; the first in scene order is the one
            // at the throw position.
            GameObject[] balls = Simulation.SceneObjects.Where(g => g.name == "Ball(Clone)").ToArray();
            Assert.Equal(3, balls.Length);
            Assert.Equal(new Vector3(-0.495f, -0.101f, -18.56f), balls[0].transform.position);

            // The throw sends the ball forward and up, and Main's count of balls left drops from 3
            // to 2 at the throw, not when it lands.
            Run("drag Ball(Clone) 0 600");
            Rigidbody thrown = balls[0].GetComponent<Rigidbody>();
            Assert.True(balls[0].GetComponent<Ball>().thrown);
            Assert.True(thrown.velocity.z > 10 && thrown.velocity.y > 0);
            Assert.Equal(2, global::Main.instance.Balls);

            // The hit command passes the ball's velocity to the can unchanged.
            Run("hit Ball(Clone) NormalCan");
            Assert.Equal(thrown.velocity, Find("NormalCan").GetComponent<Rigidbody>().velocity);
            // The score arrives only once the struck can has fallen off; the +100 popup text shows
            // a frame after that.
            Assert.True(Until(() => Status.LevelScore == 100));
            Run("frames 1");
            Assert.Contains("Text: +100", Screen());
        }

        [Fact]
        public void SpecialCansBlastGiveABallOrCostPoints()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) ExplosiveCan");
            // The blast throws its neighbours and pays at once, hiding the can.
            Assert.True(Find("NormalCan").GetComponent<Rigidbody>().velocity.magnitude > 1);
            Assert.True(Find("WoodBlock").GetComponent<Rigidbody>().velocity.magnitude > 1);
            // The explosive can is moved out of play to x 20, y at or below -10, not destroyed, so
            // Find still finds it; its 200 is paid at once.
            Vector3 hidden = Find("ExplosiveCan").transform.position;
            Assert.True(hidden.x == 20 && hidden.y <= -10);
            Assert.Equal(200, Status.LevelScore);

            // The second half starts again so the blast above leaves nothing behind.
            Restart();
            GameHost.Start();
            EnterLevel(1, 1);
            Run("drag Ball(Clone) 0 600", "hit Ball(Clone) BonusCan");
            // The bonus can gives the thrown ball back: the count stays 3 and three unthrown balls
            // are in the scene.
            Assert.Equal(3, global::Main.instance.Balls);
            Assert.Equal(3, Simulation.SceneObjects.Count(g => g.name == "Ball(Clone)" && !g.GetComponent<Ball>().thrown));
            Assert.Equal(200, Find("BonusCan").GetComponent<BonusCan>().BaseScore);

            // The toxic can's hit drives the level score to -3000 and spawns its effect.
            Run("hit Ball(Clone) ToxicCan");
            Assert.True(Until(() => Status.LevelScore == -3000));
            Assert.True(Shown("ToxicCanEffect(Clone)"));
        }

        [Fact]
        public void ClearingTheCansWinsTheLevelWithStarsRewardAndUnlock()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            KnockRequiredCansDown();
            Assert.True(Until(() => Shown("VictoryPanel")));
            // The panel's texts are read after three seconds, once they show their final values.
            Run("wait 3");
            string screen = Screen();
            Assert.Contains("VictoryLevel: 1-1", screen);
            // Each ball left is worth 1000, added to the level score to make the total.
            int level = Status.LevelScore, bonus = Status.RemanentBalls * 1000;
            Assert.Contains("LevelScore: " + level, screen);
            Assert.Contains("RemainBallScore: " + bonus, screen);
            Assert.Contains("TotalScore: " + (level + bonus), screen);
            // 2400 is level 1-1's three-star threshold, as StarsFollowTheLevelsThresholds checks.
            Assert.True(level + bonus >= 2400);
            Assert.Contains("StaminaReward: +5", screen);
            Assert.True(Shown("VictoryStar3"));

            // The +5 reward brings the 45 left after the start back to 50.
            Assert.Equal(50, PlayerData.Instance.Stamina);
            Assert.Equal(3, PlayerData.Instance.GetCurrentStageAndLevelStars(1, 1));
            Assert.Equal(level + bonus, PlayerData.Instance.GetCurrentStageLevelScore(1, 1));
            // Winning the newest level unlocks the next one.
            Assert.Equal(2, PlayerData.Instance.UnlockLevel);
        }

        [Fact]
        public void ALevelIsWonOnceAndALateFailAfterItDoesNothing()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            KnockRequiredCansDown();
            Assert.True(Until(() => Shown("VictoryPanel")));
            // The fail is called by name after the win; it must neither show the fail panel nor
            // play the win again.
            Status.Invoke("levelFailInvoke", 0);
            Run("wait 5");
            Assert.False(Shown("FailPanel"));
            // One play of winBase shows the win ran once.
            Assert.Equal(1, Simulation.PlayedClips.Count(c => c != null && c.name == "winBase"));
            Assert.Equal(2, PlayerData.Instance.UnlockLevel);
        }

        [Fact]
        public void StarsFollowTheLevelsThresholds()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            // level1-1: 400, 1200 and 2400 in RateStars.
            int[] scores = { 399, 400, 1199, 1200, 2399, 2400 };
            int[] stars = { 0, 1, 1, 2, 2, 3 };
            string[] rewards = { "+0", "+0", "+0", "+2", "+2", "+5" };
            // CheckStars returns the stars and also writes the stamina reward into ResultAccounts'
            // text, so each score checks both: +2 for two stars, +5 for three, +0 below two.
            for (int i = 0; i < scores.Length; i++)
            {
                Assert.Equal(stars[i], LevelConfig.Instance.CheckStars(scores[i]));
                Assert.Equal(rewards[i], ResultAccounts.instanse.hpText.text);
            }
        }

        [Fact]
        public void WinningUnlocksOnlyFromTheNewestLevelAndTheNextStageNeedsTheStars()
        {
            // Winning level 2 while level 5 is the newest unlocked leaves the unlock at 5: only a
            // win on the newest level moves it on.
            SavedProgress(1, 5);
            GameHost.Start();
            EnterLevel(1, 2);
            KnockRequiredCansDown();
            Assert.True(Until(() => Shown("VictoryPanel")));
            Assert.Equal(5, PlayerData.Instance.UnlockLevel);

            // Two runs on either side of stage 2's star threshold, each on a fresh restart.
            foreach (int starsBefore in new[] { 15, 19 })
            {
                Restart();
                SavedProgress(1, 20);
                // Stars are written straight into saved progress before the start, so the stage's
                // total is set without playing those levels.
                for (int l = 1; l <= starsBefore; l++) PlayerData.Instance.SetCurrentStageAndLevelStars(1, l, 3);
                GameHost.Start();
                EnterLevel(1, 20);
                KnockRequiredCansDown();
                Assert.True(Until(() => Shown("VictoryPanel")));
                // 45 + 3 stars stay under the 50 stage 2 needs; 57 + 3 reach it.
                bool unlocked = starsBefore == 19;
                // When stage 2 unlocks, progress moves to its level 1; otherwise it stays at stage
                // 1, level 20.
                Assert.Equal(unlocked ? 2 : 1, PlayerData.Instance.UnlockStage);
                Assert.Equal(unlocked ? 1 : 20, PlayerData.Instance.UnlockLevel);
            }
        }

        [Fact]
        public void OutOfBallsWithCansStandingShowsTheFailPanel()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            // Three throws four seconds apart use up the balls; the fail panel waits a while after
            // the last one.
            Run("drag Ball(Clone) 0 600", "wait 4", "drag Ball(Clone) 0 600", "wait 4", "drag Ball(Clone) 0 600", "wait 1");
            // One second after the last throw there is no panel yet; by three seconds it is shown,
            // the game is over and time is stopped.
            Assert.False(Shown("FailPanel"));
            Run("wait 2");
            Assert.True(Shown("FailPanel"));
            Assert.True(ResultAccounts.instanse.isGameOver);
            Assert.Equal(0f, Time.timeScale);
        }

        [Fact]
        public void TheInLevelMenuPausesResumesMutesReplaysAndGoesHome()
        {
            GameHost.Start();
            EnterLevel(1, 1);
            // Escape opens the in-level menu and pauses with time scale 0.
            Run("key Escape");
            Assert.Equal(0f, Time.timeScale);
            Assert.True(global::Main.instance.IsPause);
            // After the wait the menu panel sits at local y 0, to one decimal.
            Run("wait 1.2");
            Assert.Equal(0f, Find("MenuPanel").transform.localPosition.y, 1);
            Run("tap MenuMuteBtn");
            Assert.True(PlayerData.Instance.IsMute);
            Assert.Equal("MusicOff", Find("MenuMusicIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            // A second Escape closes the menu and restores time scale 1.
            Run("key Escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.False(global::Main.instance.IsPause);

            // Pause and then Replay lead back to the level select panel for the same level.
            Run("wait 1.2", "tap PauseBtn", "wait 1.2", "tap MenuReplayBtn", "wait 1");
            Assert.True(Shown("LevelSelect"));
            Assert.Contains("SelectLevelText: 1", Screen());
            // A second tap while the screen fades costs nothing.
            Run("tap StartBtn", "tap StartBtn", "wait 1");
            Assert.Equal("level1-1", Application.loadedLevelName);
            // 50 less 5 for the first entry and 5 for the replay is 40; the double tap paid once.
            Assert.Equal(40, PlayerData.Instance.Stamina);

            // Home goes through loading back to MainUI, which opens on stage one's level list
            // rather than the home page.
            Run("tap PauseBtn", "wait 1.2", "tap MenuHomeBtn");
            Assert.Equal("loading", Application.loadedLevelName);
            Assert.True(Until(() => Application.loadedLevelName == "MainUI", 200));
            Assert.Equal(UIPanelType.StageOneLevels, MainUI.Instance.CurrentPanelType);
        }

        [Fact]
        public void NextLevelIsRefusedWithNoStarsOnTheNewestLevelElseItOpensTheNext()
        {
            SavedProgress(1, 1);
            PlayerData.Instance.Stamina = 30;
            GameHost.Start();
            EnterLevel(1, 1);
            // GotoNextLevel is called directly before any win; with no stars on the newest level
            // it shows the refusal and the selected level stays 1.
            ResultAccounts.instanse.GotoNextLevel();
            Run("frames 1");
            Assert.Contains("PayTooltipText: 0星无法解锁下一关", Screen());
            Assert.Equal(1, PlayerData.Instance.CurrentSelectedLevel);

            // Other objects' scores: the level score alone reaches two stars.
            Status.AddScore(1000);
            KnockRequiredCansDown();
            Assert.True(Until(() => Shown("VictoryPanel")));
            Run("wait 3");
            // 30 less the start's 5, plus the win's reward of 5, is 30 again.
            Assert.Equal(30, PlayerData.Instance.Stamina);
            // Next grants no second reward.
            Run("tap VictoryNextBtn", "wait 1");
            Assert.Equal(30, PlayerData.Instance.Stamina);
            // Next opens level select on level 2, and starting it loads level1-2.
            Assert.Contains("SelectLevelText: 2", Screen());
            Run("tap StartBtn", "wait 1");
            Assert.Equal("level1-2", Application.loadedLevelName);

            // With the last level unlocked, an earlier level still leads on to its next.
            Restart();
            SavedProgress(3, 20);
            GameHost.Start();
            EnterLevel(1, 1);
            KnockRequiredCansDown();
            Assert.True(Until(() => Shown("VictoryPanel")));
            // Next from 1-1 still leads to 1-2 though 1-1 is not the newest level.
            Run("wait 3", "tap VictoryNextBtn", "wait 1");
            Assert.Contains("SelectLevelText: 2", Screen());

            // Endless play of stage 3 goes on from its level 20 to its level 1.
            Restart();
            SavedProgress(3, 20);
            for (int l = 1; l <= 20; l++) PlayerData.Instance.SetCurrentStageAndLevelStars(3, l, 3);
            GameHost.Start();
            // The endless button puts the game in endless mode within the three seconds waited.
            Run("tap PlayBtn", "tap PageStage3Btn", "tap EndlessBtn3", "wait 3");
            Assert.Equal(GameMode.Endless, Game.Instance.CurrentMode);
            // Level 3-20 is started directly through PlayGame, with CurrentSelectedLevel set first
            // to match.
            PlayerData.Instance.CurrentSelectedLevel = 20;
            LevelManager.Instance.PlayGame(3, 20);
            Run("frames 2");
            // Winning it loads level3-1 by itself, with no tap on the victory panel.
            KnockRequiredCansDown();
            Assert.True(Until(() => Application.loadedLevelName == "level3-1"));
        }
    }
}
