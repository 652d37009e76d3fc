/*
 * Checks the main menu scene as a player meets it: page moves by swipe, tap and back key read
 * through MainUI's current panel type, stage cards and level lists filled from saved progress,
 * sound settings and their persistence, timed tooltips, and the quit path through the SDK.
 * Progress is written into PlayerData before GameHost.Start so the menu is built from it. Each
 * quit followed by Restart starts a new engine on the same prefs file, checking what was saved.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The main menu: navigation, progress, settings and sound, messages and leaving the game.</summary>
    public class MainMenuTests : HostTest
    {
        static UIPanelType Page { get { return MainUI.Instance.CurrentPanelType; } }

        /// <summary>
        /// A bit string of which of Module0 to Module7 are shown, so a page's visible parts compare
        /// as one value; 01110000 means modules 1 to 3.
        /// </summary>
        static string Modules()
        {
            return string.Concat(Enumerable.Range(0, 8).Select(i => Shown("Module" + i) ? "1" : "0"));
        }

        [Fact]
        public void SwipesTapsAndTheBackKeyMoveBetweenThePages()
        {
            GameHost.Start();
            Assert.Equal(UIPanelType.HomeUI, Page);
            // The page index is hidden on the home page and shown on stage pages.
            Assert.False(Shown("PageIndexRoot"));

            // A leftward drag of 300 moves one page to the right: home to stage one.
            Run("drag MainPanel -300 0");
            Assert.Equal(UIPanelType.StageOne, Page);
            Assert.True(Shown("Page1Selected"));
            Assert.Equal("01110000", Modules());

            Run("drag MainPanel -300 0");
            Assert.Equal(UIPanelType.StageTwo, Page);
            Assert.True(Shown("Page2Selected"));
            Assert.False(Shown("Page1Selected"));

            // A downward swipe on a stage page opens its level list and hides the page index; only
            // that stage's list is shown.
            Run("tap PageStage1Btn", "drag MainPanel 0 -300");
            Assert.Equal(UIPanelType.StageOneLevels, Page);
            Assert.False(Shown("PageIndexRoot"));
            Assert.Equal("00000100", Modules());
            Assert.False(Shown("Stage2Levels"));

            // The back key steps back one page at a time: list to stage, stage to home.
            Run("key Escape");
            Assert.Equal(UIPanelType.StageOne, Page);
            Run("key Escape");
            Assert.Equal(UIPanelType.HomeUI, Page);

            Run("tap SettingBtn");
            Assert.Equal(UIPanelType.SettingUI, Page);
            Assert.Equal("11000000", Modules());
            // An upward swipe closes the level list, back to the stage page, and hides the list.
            Run("tap SettingHomeBtn", "tap PlayBtn", "tap Stage1LevelsBtn");
            Assert.Equal(UIPanelType.StageOneLevels, Page);
            Run("drag MainPanel 0 300");
            Assert.Equal(UIPanelType.StageOne, Page);
            Assert.False(Shown("Stage1Levels"));
            // The release of a tap shows the level list just opened.
            Run("tap Stage1LevelsBtn");
            Assert.True(Shown("Level1-1"));
        }

        [Fact]
        public void SwipesStopAtTheEndsAndAShortMoveIsNoSwipe()
        {
            GameHost.Start();
            // Settings is the leftmost page: one rightward swipe from home reaches it and the
            // second has nowhere further to go.
            Run("drag MainPanel 300 0", "drag MainPanel 300 0");
            Assert.Equal(UIPanelType.SettingUI, Page);
            // A move of 70 is too short to count as a swipe, so the page stays.
            Run("drag MainPanel -70 0");
            Assert.Equal(UIPanelType.SettingUI, Page);
            Run("tap SettingHomeBtn");
            // Five leftward swipes from home pass stages one and two and stop at stage three, the
            // last page.
            for (int i = 0; i < 5; i++) Run("drag MainPanel -300 0");
            Assert.Equal(UIPanelType.StageThree, Page);
            Assert.True(Shown("Page3Selected"));
            // A level list is left by an upward swipe or the back key only, not sideways.
            Run("tap PageStage1Btn", "tap Stage1LevelsBtn", "drag MainPanel -300 0");
            Assert.Equal(UIPanelType.StageOneLevels, Page);
        }

        [Fact]
        public void ALockedStagesLevelListRefuses()
        {
            GameHost.Start();
            // Stage 2 is locked on a fresh install: neither the levels button nor a downward swipe
            // leaves the StageTwo page, and its lock is shown.
            Run("tap PlayBtn", "tap PageStage2Btn", "tap Stage2LevelsBtn");
            Assert.Equal(UIPanelType.StageTwo, Page);
            Run("drag MainPanel 0 -300");
            Assert.Equal(UIPanelType.StageTwo, Page);
            Assert.True(Shown("SectionLock2"));

            Restart();
            // With progress at stage 2 the lock is gone and the list opens.
            SavedProgress(2, 1);
            GameHost.Start();
            Assert.False(Shown("SectionLock2"));
            Run("tap PlayBtn", "tap PageStage2Btn", "tap Stage2LevelsBtn");
            Assert.Equal(UIPanelType.StageTwoLevels, Page);
        }

        [Fact]
        public void StageCardsAndLevelListsShowTheSavedProgress()
        {
            SavedProgress(2, 3);
            PlayerData d = PlayerData.Instance;
            for (int l = 1; l <= 20; l++)
            {
                d.SetCurrentStageAndLevelStars(1, l, 3);
                d.SetCurrentStageLevelScores(1, l, 1000);
            }
            d.SetCurrentStageAndLevelStars(2, 1, 2);
            d.SetCurrentStageLevelScores(2, 1, 777);
            d.SetCurrentStageHighestRecord(1, 321);
            GameHost.Start();

            string screen = Screen();
            // A stage's score is the sum of its levels: 20 × 1000 = 20000, and 20 × 3 = 60 stars.
            Assert.Contains("Stage1Score: 分数 : 20000", screen);
            Assert.Contains("Stage1Stars: 60/60", screen);
            Assert.Contains("Stage1Record: 最高纪录： 321", screen);
            // Stage 2 has only level 2-1's two stars.
            Assert.Contains("Stage2Stars: 2/60", screen);
            // Stage 3 stays locked and shows the stars it needs, while stage 2, reached by the
            // saved progress, shows no lock.
            Assert.Contains("Stage3StarsNeeded: 48", screen);
            Assert.True(Shown("Stage3Lock"));
            Assert.False(Shown("Stage2Lock"));
            // Full stars on stage 1 open its endless mode with a notice; stage 2's endless stays
            // locked.
            Assert.Contains("TooltipText: 恭喜您！第1大关的无尽模式已解锁。", screen);
            Assert.True(Shown("Endless1Open"));
            Assert.True(Shown("Endless2Locked"));

            // Level 2-1 shows two stars, 2-3 is open with none, 2-4 is locked.
            Run("tap PlayBtn", "tap PageStage2Btn", "tap Stage2LevelsBtn");
            // The list's children count levels from index 1, so GetChild(n) is level 2-n.
            Transform list = Find("Stage2Levels").transform;
            Assert.Equal(2, list.GetChild(1).GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.name.StartsWith("Star")));
            Assert.Null(list.GetChild(3).GetComponentsInChildren<UnityEngine.UI.Image>().FirstOrDefault(i => i.name.StartsWith("Star")));
            Assert.Contains(list.GetChild(4).GetComponentsInChildren<UnityEngine.UI.Image>(), i => i.name == "LevelLock");

            // The switch turns the level buttons from stars to scores; after 60 frames the label
            // has changed and level 2-1 shows its 777.
            Run("tap StarScoreSwitch2", "frames 60");
            Assert.Contains("StarOrScore2: 星星", Screen());
            Assert.Contains("LevelScore: 777", Screen());

            // The notice shows once only.
            Run("quit");
            // Quit saves the notice as shown, so the restarted engine does not show it again.
            Restart();
            GameHost.Start();
            Assert.DoesNotContain("无尽模式已解锁", Screen());
        }

        [Fact]
        public void AFullStageThreeShowsItsEndlessNoticeOnce()
        {
            SavedProgress(3, 41);
            for (int l = 1; l <= 20; l++) PlayerData.Instance.SetCurrentStageAndLevelStars(3, l, 3);
            // Console.Error is captured only during Start and restored in finally, so a failing
            // start does not leave it redirected; no exception may be written while the menu is
            // built.
            StringWriter errors = new StringWriter();
            TextWriter console = Console.Error;
            Console.SetError(errors);
            try { GameHost.Start(); }
            finally { Console.SetError(console); }
            Assert.DoesNotContain("Exception", errors.ToString());
            Assert.Contains("TooltipText: 恭喜您！第3大关的无尽模式已解锁。", Screen());

            // As with stage 1, the notice is saved as shown and not repeated after a restart.
            Run("quit");
            Restart();
            GameHost.Start();
            Assert.DoesNotContain("无尽模式已解锁", Screen());
        }

        [Fact]
        public void SettingsSwitchSoundAndMusicAndShowTheTotals()
        {
            PlayerData.Instance.SetCurrentStageLevelScores(1, 1, 500);
            PlayerData.Instance.SetCurrentStageAndLevelStars(1, 1, 2);
            GameHost.Start();
            AudioSource music = MusicManager.Instance.GetComponent<AudioSource>();
            Assert.True(music.isPlaying);
            Run("tap SettingBtn");
            // The totals sum the saved levels: one level with 500 points and 2 stars.
            Assert.Contains("TotalScores: 500", Screen());
            Assert.Contains("TotalStars: 2", Screen());

            // Mute stops the music and all sounds: after the clip record is cleared, menu taps
            // play nothing.
            Run("tap MuteBtn");
            Assert.True(PlayerData.Instance.IsMute);
            Assert.False(music.isPlaying);
            Assert.Equal("MusicOff", Find("MusicIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
            Simulation.PlayedClips.Clear();
            Run("tap SettingHomeBtn", "tap ShopBtn");
            Assert.Empty(Simulation.PlayedClips);

            // Unmuting restarts the music and taps play clips again.
            Run("tap MuteBtn");
            Assert.True(music.isPlaying);
            Assert.NotEmpty(Simulation.PlayedClips);

            // Cancelling background music stops the music while the mute stays off.
            Run("tap BGAudioBtn");
            Assert.True(PlayerData.Instance.IsCancelBGAudio);
            Assert.False(music.isPlaying);

            // Saved: the next start keeps the music off.
            Run("quit");
            Restart();
            GameHost.Start();
            Assert.True(PlayerData.Instance.IsCancelBGAudio);
            Assert.False(MusicManager.Instance.GetComponent<AudioSource>().isPlaying);
            // The icon is set from the saved setting when the menu is built.
            Assert.Equal("BGMusicOff", Find("BGMusicIcon").GetComponent<UnityEngine.UI.Image>().sprite.name);
        }

        [Fact]
        public void MessagesShowAndHideAndBackOnHomeAsksTheSdkToQuit()
        {
            SavedProgress(1, 1);
            // 4 stamina is below the 5 a start costs, so the start is refused with a tooltip.
            PlayerData.Instance.Stamina = 4;
            GameHost.Start();
            Run("tap PlayBtn", "tap Stage1LevelsBtn", "tap Level1-1", "tap StartBtn");
            Assert.Contains("TooltipText: 体力不足", Screen());
            // The tooltip lasts about three seconds: still shown at 2.9, gone by 3.1.
            Run("wait 2.9");
            Assert.True(Shown("TooltipPanel"));
            Run("wait 0.2");
            Assert.False(Shown("TooltipPanel"));

            // Closing the level select and two back-key presses return to the home page.
            Run("tap LevelSelectCloseBtn", "wait 1", "key Escape", "key Escape");
            Assert.Equal(UIPanelType.HomeUI, Page);
            // Back on the home page is the first step that calls into Android: one call,
            // unityCallSdkQuit.
            Assert.Empty(UnityEngine.AndroidJavaObject.Calls);
            Run("key Escape");
            Assert.Equal(new[] { "unityCallSdkQuit" }, UnityEngine.AndroidJavaObject.Calls);
            // The SDK's quit ends the game: the host stops and the saved data is on file.
            Assert.True(Simulation.QuitRequested);
            // The saved PauseTime entry in the prefs file shows the data was written at quit.
            Assert.Contains("\"PauseTime\"", File.ReadAllText(PrefsFile));
        }
    }
}
