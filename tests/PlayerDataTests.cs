/*
 * Checks the saved player-data rules on the shared PlayerData object, with no scene loaded. The
 * rules covered are the stamina cap, spends larger than the balance being refused, using backpack
 * items, per-stage endless flags, and stars, scores and records kept only when better. Some tests
 * read PlayerPrefs keys or call Restart to show that a value was saved and not only held in
 * memory.
 */
using System;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The saved-data rules the game rests on, against the prefs file.</summary>
    public class PlayerDataTests : HostTest
    {
        /// <summary>
        /// Every test goes through the one shared instance, so what is set here is what the game
        /// code reads.
        /// </summary>
        static PlayerData Data { get { return PlayerData.Instance; } }

        [Fact]
        public void StaminaIsCappedAtTheLimitAndTheTimeOfReachingItIsStored()
        {
            // 45 + 10 would be 55, but the test expects the cap of 50 and a "startTime" entry that
            // DateTime.Parse reads as written within the last minute.
            Data.Stamina = 45;
            Data.AddStamina(10);
            Assert.Equal(50, Data.Stamina);
            DateTime stored = DateTime.Parse(PlayerPrefs.GetString("startTime"));
            Assert.True((DateTime.Now - stored).TotalMinutes < 1);
            // The value must survive Restart, so the capped stamina has to be in the saved prefs.
            Restart();
            Assert.Equal(50, Data.Stamina);
        }

        [Fact]
        public void SpendingMoreThanHeldIsRefusedAndChangesNothing()
        {
            Data.Stamina = 4;
            Data.Diamond = 29;
            // Each spend asks for one more than is held and must return false with nothing
            // deducted; spending exactly the balance succeeds and leaves zero.
            Assert.False(Data.SubtractStamina(5));
            Assert.False(Data.SubtractDiamond(30));
            Assert.Equal(4, Data.Stamina);
            Assert.Equal(29, Data.Diamond);
            Assert.True(Data.SubtractDiamond(29));
            Assert.Equal(0, Data.Diamond);
        }

        [Fact]
        public void UsingBackpackGoodsTakesOneAndStaminaItemsGiveTheirAmount()
        {
            Data.Stamina = 10;
            Data.AddBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 2);
            Data.UseBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 1);
            // One StaminaGoodsThree takes stamina from 10 to 20, so each gives 10; the
            // StaminaGoodsTwo used below give 5 each, 20 to 30.
            Assert.Equal(20, Data.Stamina);
            Assert.Equal(1, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsThree));

            // Two used at once give twice the amount.
            Data.AddBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 2);
            Data.UseBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 2);
            Assert.Equal(30, Data.Stamina);
            Assert.Equal(0, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsTwo));

            // More than held, or nothing: refused.
            Data.UseBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 2);
            // Asking for two with one held, or for zero, must change neither stamina nor the
            // count.
            Data.UseBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 0);
            Assert.Equal(30, Data.Stamina);
            Assert.Equal(1, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsThree));

            // A ball item only loses its count.
            Data.AddBackpackGoods(BackpackGoodsType.BonusBall);
            Data.UseBackpackGoods(BackpackGoodsType.BonusBall, 1);
            Assert.Equal(0, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Assert.Equal(30, Data.Stamina);
        }

        [Fact]
        public void EndlessUnlockFlagsAreKeptPerStage()
        {
            Assert.False(Data.GetUnlockEndlessStage(2));
            Data.SetUnlockEndlessStage(2);
            Data.SetUnlockEndlessStage(3);
            Assert.False(Data.GetUnlockEndlessStage(1));
            Assert.True(Data.GetUnlockEndlessStage(2));
            Assert.True(Data.GetUnlockEndlessStage(3));
            // All flags sit in one string with an entry per stage up to the highest set, and stage
            // 1 is written as false.
            Assert.Equal("1F-2T-3T", PlayerPrefs.GetString("UnlockEndlessStage"));
        }

        [Fact]
        public void StarsScoresAndRecordsAreKeptOnlyWhenBetter()
        {
            Data.SetCurrentStageAndLevelStars(2, 5, 2);
            // Lower stars (1 after 2), a lower score (300 after 900) and a lower record (10 after
            // 40) are all ignored.
            Data.SetCurrentStageAndLevelStars(2, 5, 1);
            Data.SetCurrentStageLevelScores(2, 5, 900);
            Data.SetCurrentStageLevelScores(2, 5, 300);
            Data.SetCurrentStageHighestRecord(2, 40);
            Data.SetCurrentStageHighestRecord(2, 10);
            Data.SetCurrentStageAndLevelStars(1, 3, 3);
            Restart();
            Assert.Equal(2, Data.GetCurrentStageAndLevelStars(2, 5));
            Assert.Equal(900, Data.GetCurrentStageLevelScore(2, 5));
            Assert.Equal(40, Data.GetCurrentStageHighestRecord(2));
            // Totals run over every stage up to the one asked.
            Assert.Equal(3, Data.GetCurrentStageTotalStars(1));
            // Stage 2's total is its own 2 stars plus stage 1's 3.
            Assert.Equal(5, Data.GetCurrentStageTotalStars(2));
        }
    }
}
