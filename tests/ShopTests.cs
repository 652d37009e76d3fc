/*
 * Drives the menus through scripted input to check the shop tabs and diamond prop sales, paid
 * products, the backpack grid, the stamina panel and the stamina timer. Paid products take two
 * steps. Confirming only records a fixed-pay call with the product code in
 * AndroidJavaObject.Calls, and goods arrive only when the test calls onPaySuccess. State is set on
 * PlayerData or PlayerPrefs before GameHost.Start, and the timer test also moves a private field
 * of Timer.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The shop and purchases, the backpack, the stamina panel.</summary>
    public class ShopTests : HostTest
    {
        /// <summary>
        /// The active SDK, cast to its concrete type so that tests can invoke the paid callback.
        /// </summary>
        static SDK360 Sdk { get { return (SDK360)SDKManager.Instance.SDK; } }
        static PlayerData Data { get { return PlayerData.Instance; } }

        [Fact]
        public void TheShopSlidesInWithOneTabAtATimeAndSellsPropsForDiamonds()
        {
            GameHost.Start();
            Run("tap ShopBtn", "wait 0.6");
            Assert.True(Shown("GiftTab") && Shown("GiftTabOn"));
            Assert.False(Shown("PropTab") || Shown("DiamondTab"));
            // After 0.6 s the shop must have slid to y 0, checked to one decimal place.
            Assert.Equal(1150f - 1150f, Find("Shop").transform.localPosition.y, 1);

            Run("tap PropTabBtn");
            Assert.True(Shown("PropTab") && Shown("PropTabOn") && Shown("GiftTabOff"));
            Assert.False(Shown("GiftTab") || Shown("GiftTabOn"));
            // A bonus ball costs 30 diamonds, 50 down to 20; the second try, with only 20 held,
            // fails and leaves the balance.
            Run("tap BonusBallBuyBtn");
            Assert.Contains("TooltipText: 购买成功", Screen());
            Assert.Equal(20, Data.Diamond);
            Assert.Equal(1, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Run("tap BonusBallBuyBtn");
            Assert.Contains("TooltipText: 购买失败", Screen());
            Assert.Equal(20, Data.Diamond);

            Run("tap DiamondTabBtn");
            Assert.True(Shown("DiamondTab") && !Shown("PropTab"));
            Run("tap ShopCloseBtn", "wait 0.5");
            Assert.False(Shown("Shop"));
            // Closing the shop gives dragging back to the main UI pages.
            Assert.True(MainUI.Instance.IsAllowDrag);
        }

        /// <summary>Each paid product: the button opening its dialog, its name, price and code.</summary>
        public static IEnumerable<object[]> Products()
        {
            yield return new object[] { "DiamondTypeOneBuyBtn", "礼包价格：1元", "1" };
            yield return new object[] { "GiftOneBuyBtn", "畅玩大礼包", "9" };
            yield return new object[] { "ShopDiscountBtn", "体验礼包", "1" };
            yield return new object[] { "UnlockStageBtn2", "解锁关卡", "10" };
            yield return new object[] { "UnlockEndlessBtn1", "解锁无尽关卡", "10" };
        }

        [Theory]
        [MemberData(nameof(Products))]
        public void APurchaseOpensTheConfirmDialogAndTheUnpaidAnswerGrantsNothing(string button, string text, string code)
        {
            SavedProgress(1, 20);
            Data.SetCurrentStageAndLevelStars(1, 20, 1);
            GameHost.Start();
            // The tabs are tapped in turn; gift products need the gift tab again, and unlock
            // products are reached from the level select after the shop is closed.
            Run("tap ShopBtn", "tap PropTabBtn", "tap DiamondTabBtn");
            if (button.StartsWith("Gift") || button == "ShopDiscountBtn") Run("tap GiftTabBtn");
            if (button.StartsWith("Unlock")) Run("tap ShopCloseBtn", "wait 0.5", "tap PlayBtn");
            Run("tap " + button);
            Assert.True(Shown("BuyPanel"));
            Assert.Contains(text, Screen());
            // With no paid callback, every reward must stay unset: diamonds at 50, no bonus ball,
            // stage 1 only, endless locked and the gift flag off.
            Run("tap BuyYesBtn", "wait 1", "quit");
            Assert.Equal(new[] { "unityCallSdkFixedPay " + code + " 203.0.113.10:9001/recharge" }, AndroidJavaObject.Calls);
            Assert.Equal(50, Data.Diamond);
            Assert.Equal(0, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));
            Assert.Equal(1, Data.UnlockStage);
            Assert.False(Data.GetUnlockEndlessStage(1));
            Assert.False(Data.IsTiYanGiftBagBuy);
        }

        [Fact]
        public void APaidAnswerGrantsWhatTheProductGives()
        {
            SavedProgress(1, 20);
            Data.SetCurrentStageAndLevelStars(1, 20, 1);
            GameHost.Start();

            Run("tap ShopBtn", "tap DiamondTabBtn", "tap DiamondTypeThreeBuyBtn", "tap BuyYesBtn");
            Sdk.onPaySuccess("");
            Assert.Equal(170, Data.Diamond);
            // The label counts up to the new total.
            Run("frames 3");
            int shown = int.Parse(Find("ShopDiamondText").GetComponent<UnityEngine.UI.Text>().text, CultureInfo.InvariantCulture);
            // DiamondTypeThree adds 120; three frames in, the label must be strictly between the
            // old 50 and the new 170, and after a second it reads 170.
            Assert.InRange(shown, 51, 169);
            Run("wait 1");
            Assert.Contains("ShopDiamondText: 170", Screen());

            Run("tap GiftTabBtn", "tap GiftTwoBuyBtn", "tap BuyYesBtn");
            Sdk.onPaySuccess("");
            // GiftTwo adds 200 diamonds, 2 power balls and 5 bonus balls.
            Assert.Equal(370, Data.Diamond);
            Assert.Equal(2, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.PowerBall));
            Assert.Equal(5, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.BonusBall));

            Run("tap ShopDiscountBtn", "tap BuyYesBtn");
            Sdk.onPaySuccess("");
            Assert.True(Data.IsTiYanGiftBagBuy);
            Assert.True(Data.GetUnlockEndlessStage(1));
            // The discount pack sets its flag, opens stage 1's endless mode, adds 100 diamonds and
            // hides the gift button.
            Assert.Equal(470, Data.Diamond);
            Assert.False(Shown("GiftBtn"));
            Assert.Contains("TooltipText: 购买成功", Screen());

            Run("tap ShopCloseBtn", "wait 0.5", "tap PlayBtn", "tap UnlockStageBtn2", "tap BuyYesBtn");
            Sdk.onPaySuccess("");
            // Buying stage 2 moves unlock progress to its first level and removes its lock cover.
            Assert.Equal(2, Data.UnlockStage);
            Assert.Equal(1, Data.UnlockLevel);
            Assert.Contains("TooltipText: 解锁成功", Screen());
            Assert.False(Shown("SectionLock2"));
        }

        [Fact]
        public void TheBackpackListsOwnedItemsInTypeOrderAndUsesStaminaItems()
        {
            SavedProgress(1, 1);
            Data.Stamina = 30;
            Data.AddBackpackGoods(BackpackGoodsType.PowerBall, 2);
            Data.AddBackpackGoods(BackpackGoodsType.StaminaGoodsThree, 1);
            GameHost.Start();
            Run("tap BackpackBtn");
            // All 16 slots show; owned types come first in type order, StaminaGoodsThree before
            // PowerBall, and the empty slots hold None.
            for (int i = 0; i < 16; i++) Assert.True(Shown("item" + i));
            Assert.Equal(BackpackGoodsType.StaminaGoodsThree, Find("item0").GetComponent<BackpackItem>().GoodsType);
            Assert.Equal(BackpackGoodsType.PowerBall, Find("item1").GetComponent<BackpackItem>().GoodsType);
            Assert.Equal(BackpackGoodsType.None, Find("item2").GetComponent<BackpackItem>().GoodsType);
            Assert.Contains("PropCount: 2", Screen());

            Run("tap item1");
            Assert.Contains("HintText: 名称：加速球\n效果：使用后抛出的球是加速球", Screen());
            Run("tap item2");
            // An empty slot shows no hint and no use button.
            Assert.False(Shown("HintImg"));
            Assert.False(Shown("UseBtn"));

            Run("tap item0", "tap UseBtn");
            // Using the stamina item adds 10 (30 to 40) and empties its type, and the grid shifts
            // the power ball into slot 0.
            Assert.Equal(40, Data.Stamina);
            Assert.Equal(0, Data.GetBackpackGoodsTypeCount(BackpackGoodsType.StaminaGoodsThree));
            Assert.Contains("StaminaText: 40/50", Screen());
            Assert.Equal(BackpackGoodsType.PowerBall, Find("item0").GetComponent<BackpackItem>().GoodsType);

            // The shop opened from the backpack keeps the pages from being dragged as the backpack slides away.
            Run("tap BackpackShopBtn");
            // Until must return false, so dragging stays blocked for the whole check.
            Assert.False(Until(() => MainUI.Instance.IsAllowDrag, 60));
            Assert.True(Shown("PropTab"));
        }

        [Fact]
        public void TheStaminaPanelBuysCapsRefillsAndUsesOwnedItems()
        {
            SavedProgress(1, 1);
            Data.Stamina = 30;
            Data.Diamond = 200;
            GameHost.Start();
            Run("tap HealthBtn");
            Assert.Contains("PanelStaminaText: 30/50", Screen());
            Run("tap BuyItem1");
            Assert.Equal(35, Data.Stamina);
            // BuyItem1 gives 5 stamina for 10 diamonds.
            Assert.Equal(190, Data.Diamond);
            Run("tap BuyItem2");
            Assert.Equal(45, Data.Stamina);
            Run("tap BuyItem3");
            Assert.Equal(50, Data.Stamina);
            // BuyItem2 adds 10, BuyItem3 stops at the cap of 50, and the two together cost 55
            // diamonds (190 to 135).
            Assert.Equal(135, Data.Diamond);
            Assert.Contains("PanelStaminaText: 50/50", Screen());

            Data.Stamina = 10;
            Run("tap RefillBtn");
            Assert.Equal(50, Data.Stamina);
            // Refill tops 10 up to 50 for 100 diamonds; with 35 left, the second refill is refused
            // with a tooltip.
            Assert.Equal(35, Data.Diamond);
            Run("tap RefillBtn");
            Assert.Contains("TooltipText: 钻石不足", Screen());

            Data.AddBackpackGoods(BackpackGoodsType.StaminaGoodsTwo, 2);
            Data.Stamina = 20;
            // Reopening rebuilds the panel: with StaminaGoodsTwo held, row 1 offers to use them
            // instead of buying.
            Run("tap HealthCloseBtn", "wait 0.5", "tap HealthBtn");
            Assert.False(Shown("BuyItem1"));
            Assert.Contains("ItemCount1: 2", Screen());
            Run("tap UseItem1");
            // Each StaminaGoodsTwo gives 5.
            Assert.Equal(25, Data.Stamina);

            Data.Diamond = 5;
            Run("tap BuyItem2");
            // With only 5 diamonds, BuyItem2 opens the diamond purchase dialog and grants no
            // stamina.
            Assert.True(Shown("BuyPanel"));
            Assert.Contains("礼包名称：钻石", Screen());
            Assert.Equal(25, Data.Stamina);
        }

        /// <summary>A saved time so many seconds ago, taken early in a second: the saved text keeps whole seconds, so the timer then counts exactly that many.</summary>
        static string SavedSecondsAgo(int seconds)
        {
            while (DateTime.Now.Millisecond > 200) System.Threading.Thread.Sleep(5);
            return DateTime.Now.AddSeconds(-seconds).ToString();
        }

        [Fact]
        public void StaminaComesBackOneAMinuteTimeAwayIncluded()
        {
            SavedProgress(1, 1);
            Data.Stamina = 40;
            PlayerPrefs.SetString("startTime", SavedSecondsAgo(185));
            PlayerPrefs.SetInt("PauseTime", 60);
            PlayerPrefs.Save();
            // Start reads the saved time and the pause seconds and credits the time spent away at
            // once.
            GameHost.Start();
            // 185 s away with 60 s left on the countdown: the first point, then two full minutes,
            // and 5 s into the next, 55 s left.
            Assert.Equal(43, Data.Stamina);
            Assert.Contains("TimerText: 00:55", Screen());

            // The point comes as the countdown reaches zero.
            Timer timer = Find("Timer").GetComponent<Timer>();
            System.Reflection.FieldInfo startTime = typeof(Timer).GetField("startTime", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            // The private startTime is moved 55 s back, so the 55 s left run out within the next
            // frames.
            startTime.SetValue(timer, DateTime.Now.AddSeconds(-55));
            Run("frames 2");
            Assert.Equal(44, Data.Stamina);
            Assert.Contains("StaminaText: 44/50", Screen());

            // Paused with 60 s left and back 70 s later: a point, and 50 s left.
            Run("frames 5");
            // Pause and resume go in through SendMessage, and the saved start time is rewritten
            // between them so the resume finds 70 s gone.
            Simulation.SendMessage(timer.gameObject, "OnApplicationPause", true);
            PlayerPrefs.SetString("startTime", SavedSecondsAgo(70));
            Simulation.SendMessage(timer.gameObject, "OnApplicationPause", false);
            Assert.Equal(45, Data.Stamina);
            Assert.Contains("TimerText: 00:50", Screen());

            Data.Stamina = 50;
            Run("frames 2");
            // At full stamina the countdown text is hidden.
            Assert.False(Shown("TimerText"));
            // Time spent at full stamina earns nothing once stamina is spent.
            startTime.SetValue(timer, DateTime.Now.AddSeconds(-120));
            Run("frames 2");
            Data.Stamina = 45;
            Run("frames 2");
            // Two minutes on the timer while full, then spending 5, must leave exactly 45.
            Assert.Equal(45, Data.Stamina);
        }
    }
}
