/*
 * Checks the resources a new player starts with, and that a pre-level prop bought with diamonds is
 * still held after Restart.
 */
using Host;
using Xunit;

namespace Tests
{
    /// <summary>First start and saved progress.</summary>
    public class StartTests : HostTest
    {
        [Fact]
        public void NewPlayerStartsWithTheirResourcesAndASecondRunShowsWhatTheFirstSaved()
        {
            GameHost.Start();
            string screen = Screen();
            Assert.Contains("DiamondText: 50", screen);
            Assert.Contains("StaminaText: 50/50", screen);
            Assert.Equal(100, PlayerData.Instance.Gold);
            Assert.Equal(1, PlayerData.Instance.UnlockStage);
            Assert.Equal(1, PlayerData.Instance.UnlockLevel);
            // The newline keeps a level of 10 or more from matching.
            Assert.Contains("LevelText: 1\n", screen);

            // Choosing a pre-level prop spends 30 diamonds; then the game is left.
            Run("tap Stage1LevelsBtn", "tap Level1-1", "tap PropSelectBonusBall", "quit");

            Restart();
            GameHost.Start();
            // The 50 starting diamonds less the 30 the prop cost.
            Assert.Contains("DiamondText: 20", Screen());
            Assert.Equal(1, PlayerData.Instance.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
        }
    }
}
