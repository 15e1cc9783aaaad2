/*
 * xUnit tests that play the shop through Host commands, using the billing stub as the payment
 * side. Each test resets the saved values, the gift timers and the paid switch in Begin, then
 * inspects the screen summary, the saved balances or the last order. All of this state is static
 * and shared between tests, so tests run one at a time. Some tests bypass commands and send SDK
 * callbacks straight to the PayControl object to check how each answer is handled.
 */
using System;
using com.unity3d.player;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShopTests
{
    /// <summary>
    /// pay 1 到 7 各自应加的金币和宝石
    /// </summary>
    static readonly float[,] credits = { { 0, 100 }, { 0, 300 }, { 10000, 0 }, { 30000, 0 }, { 32000, 0 }, { 0, 320 }, { 16000, 160 } };

    static float Coins => PlayerPrefs.GetFloat("CoinCollected");

    static float Gems => PlayerPrefs.GetFloat("Gems");

    /// <summary>
    /// 清空存档和计时器，按计费点启动宿主
    /// </summary>
    static void Begin(string billingNum, bool paid = false)
    {
        // Clears the bought flags so that every gift starts unbought; the saved purchase dates are
        // left as they were.
        foreach (string gift in new[] { "Coin", "Gems", "Luck" })
        {
            PlayerPrefs.SetInt(gift + "GiftPay", 0);
        }
        PlayerPrefs.SetFloat("CoinCollected", 0);
        PlayerPrefs.SetFloat("Gems", 0);
        // These timers live in static fields that outlive scene loads, so every test sets them
        // itself; at 30 the tests expect a gift to be offered on the next scene start.
        Initialize.CoinTime = 30;
        Initialize.GemsTime = 30;
        // Decides whether the stub answers each order with success or with failure.
        UnityPlayer.Paid = paid;
        Host.Start(billingNum);
    }

    static void Open(string scene)
    {
        Initialize.CoinTime = 30;
        Initialize.GemsTime = 30;
        Host.Load(scene);
    }

    static string Gifts()
    {
        // The text after " | gifts " is the list of shown panel names, or "" when none is shown.
        return Host.Screen().Split(" | gifts ")[1];
    }

    [Fact]
    public void BalancesShowOnScreen()
    {
        Begin("1");
        // The balances are set after the first frame has run, and the 32 frames of the wait let
        // the texts pick them up.
        PlayerPrefs.SetFloat("CoinCollected", 1500);
        PlayerPrefs.SetFloat("Gems", 20);
        Host.Command("wait 0.5");
        Assert.Contains("coins 1500 | gems 20 |", Host.Screen());
    }

    [Fact]
    public void BillingPointIsSetAndInitializeStaysAcrossScenes()
    {
        Begin("4");
        GameObject initialize = GameObject.Find("Initialize");
        Host.Command("load Store");
        // The billing number "4" is expected to arrive as the integer 4 and still hold after a
        // scene change.
        Assert.Equal(4, AllManage.CLID);
        // Same reference: the object survived the Store load, which removes every object that is
        // not kept.
        Assert.Same(initialize, GameObject.Find("Initialize"));
    }

    [Fact]
    public void GemsGiftShowsAtMainSceneStart()
    {
        Begin("3");
        Assert.Equal("Tactics3[1]", Gifts());
        // Once the gift is shown, the gems timer is expected to have been restarted.
        Assert.True(Initialize.GemsTime < 1);
    }

    [Theory]
    [InlineData("1", "MainScene", "")]
    [InlineData("2", "Store", "")]
    [InlineData("3", "Store", "Tactics3[0]")]
    [InlineData("4", "MainScene", "Tactics4[1]")]
    [InlineData("4", "Store", "Tactics4[0]")]
    public void GiftDependsOnBillingPointAndScene(string billingNum, string scene, string gifts)
    {
        // An empty expected string means no panel is shown; billing point 4 shows index 1 in
        // MainScene but index 0 in Store.
        Begin(billingNum);
        Open(scene);
        Assert.Equal(gifts, Gifts());
    }

    [Fact]
    public void BillingPoint2PicksOneGiftAtRandom()
    {
        Begin("2");
        bool[] seen = new bool[2];
        for (int i = 0; i < 40; i++)
        {
            Open("MainScene");
            string gift = Gifts();
            Assert.Contains(gift, new[] { "Tactics2[0]", "Tactics2[1]" });
            // gift[^2] is the digit before "]", so "Tactics2[1]" marks slot 1; both slots must
            // appear within the 40 loads.
            seen[gift[^2] - '0'] = true;
        }
        Assert.Equal(new[] { true, true }, seen);
    }

    [Fact]
    public void GiftWaitsThirtySecondsOfFrames()
    {
        Begin("3");
        // 29 seconds is 1856 frames, which is not enough for a gift; one more second makes it due
        // at the next load.
        Host.Command("wait 29");
        Host.Command("load MainScene");
        Assert.Equal("", Gifts());
        Host.Command("wait 1");
        Host.Command("load MainScene");
        Assert.Equal("Tactics3[1]", Gifts());
    }

    [Theory]
    [InlineData(0, "")]
    [InlineData(-1, "Tactics3[1]")]
    public void GiftBoughtBeforeTodayIsOfferedAgain(int days, string gifts)
    {
        Begin("3");
        // 0 days means bought today, so no offer is made; -1 means bought yesterday, so the gift
        // is offered again.
        DateTime bought = DateTime.Now.AddDays(days);
        PlayerPrefs.SetInt("GemsGiftPay", 1);
        PlayerPrefs.SetInt("GemsPayYear", bought.Year);
        PlayerPrefs.SetInt("GemsPayMonth", bought.Month);
        PlayerPrefs.SetInt("GemsPayDay", bought.Day);
        Open("MainScene");
        Assert.Equal(gifts, Gifts());
    }

    [Fact]
    public void ExitButtonsHideTheirPanelAndResetItsTimer()
    {
        Begin("1");
        GameObject[][] tactics = { Host.Pay.Tactics2, Host.Pay.Tactics3, Host.Pay.Tactics4 };
        for (int t = 0; t < 3; t++)
        {
            for (int number = 1; number <= 3; number++)
            {
                // Each click of button n should hide only panel n-1; button 1 resets the coin
                // timer, button 2 the gems timer and button 3 neither.
                Array.ForEach(tactics[t], panel => panel.SetActive(true));
                Initialize.CoinTime = 100;
                Initialize.GemsTime = 100;
                Host.Command("OnClickExitTactics" + (t + 2) + " " + number);
                for (int i = 0; i < 3; i++)
                {
                    Assert.Equal(i != number - 1, tactics[t][i].activeSelf);
                }
                Assert.Equal(number == 1, Initialize.CoinTime < 100);
                Assert.Equal(number == 2, Initialize.GemsTime < 100);
            }
        }
    }

    [Fact]
    public void PaySendsTheOrderAndCreditsNothingUnpaid()
    {
        Begin("1");
        string[][] orders =
        {
            new[] { "3", "10", "充值100宝石" }, new[] { "4", "20", "充值300宝石" }, new[] { "5", "10", "充值10000金币" },
            new[] { "6", "20", "充值30000金币" }, new[] { "1", "20", "金币大礼包" }, new[] { "0", "20", "宝石大礼包" },
            new[] { "2", "20", "幸运大礼包" },
        };
        for (int number = 1; number <= 7; number++)
        {
            Host.Command("pay " + number);
            // The order is indexed by pay number, so pay 5 sends prop "1" with money "20"; since
            // nothing is paid, balances stay at zero.
            Assert.Equal(orders[number - 1], UnityPlayer.order);
        }
        Assert.Equal((0, 0), (Coins, Gems));
    }

    [Fact]
    public void FailureAndCancelShowForOneSecond()
    {
        Begin("1");
        Host.Command("pay 1");
        // The failure text comes from the stub's onErrorResponse; it must last one second, 64
        // frames, and be gone after that.
        Assert.Equal("支付失败", Host.Pay._text.text);
        Host.Command("wait 0.5");
        Assert.Equal("支付失败", Host.Pay._text.text);
        Host.Command("wait 0.5");
        Assert.Equal("", Host.Pay._text.text);
        Host.Pay.gameObject.SendMessage("onPayFailResponse", "支付取消");
        Assert.Equal("支付取消", Host.Pay._text.text);
        Host.Command("wait 1");
        Assert.Equal("", Host.Pay._text.text);
        // When each callback is sent with the other callback's message, the text is expected to
        // stay empty.
        Host.Pay.gameObject.SendMessage("onErrorResponse", "支付取消");
        Host.Pay.gameObject.SendMessage("onPayFailResponse", "支付失败");
        Assert.Equal("", Host.Pay._text.text);
    }

    [Fact]
    public void PaidItemsAreCredited()
    {
        Begin("1", true);
        for (int number = 1; number <= 4; number++)
        {
            (float coins, float gems) = (Coins, Gems);
            // Balances are captured before each purchase so that only that purchase's credit is
            // compared.
            Host.Command("pay " + number);
            Assert.Equal((coins + credits[number - 1, 0], gems + credits[number - 1, 1]), (Coins, Gems));
        }
    }

    [Fact]
    public void ItemIsNotCreditedWithoutPaySuccess()
    {
        Begin("1");
        Host.Command("pay 1");
        // A DwonZuanShi callback that carries a failure message must not add gems.
        Host.Pay.gameObject.SendMessage("DwonZuanShi", "支付失败");
        Assert.Equal(0, Gems);
    }

    [Fact]
    public void PaidGiftsAreCreditedMarkedAndHidden()
    {
        Begin("1", true);
        string[] gifts = { "Coin", "Gems", "Luck" };
        for (int number = 5; number <= 7; number++)
        {
            // Pay 5 to 7 maps to panel index 0 to 2 in each of the three arrays.
            GameObject[] panels = { Host.Pay.Tactics2[number - 5], Host.Pay.Tactics3[number - 5], Host.Pay.Tactics4[number - 5] };
            Array.ForEach(panels, panel => panel.SetActive(true));
            (float coins, float gems) = (Coins, Gems);
            Host.Command("pay " + number);
            Assert.Equal((coins + credits[number - 1, 0], gems + credits[number - 1, 1]), (Coins, Gems));
            string gift = gifts[number - 5];
            Assert.Equal(1, PlayerPrefs.GetInt(gift + "GiftPay"));
            // The purchase date is expected to be saved as today's year, month and day.
            Assert.Equal(DateTime.Now.Date, new DateTime(PlayerPrefs.GetInt(gift + "PayYear"), PlayerPrefs.GetInt(gift + "PayMonth"), PlayerPrefs.GetInt(gift + "PayDay")));
            Assert.All(panels, panel => Assert.False(panel.activeSelf));
        }
    }

    [Fact]
    public void PaidOrdersAreReissued()
    {
        Begin("1", true);
        for (int number = 1; number <= 7; number++)
        {
            Host.Command("pay " + number);
            (float coins, float gems) = (Coins, Gems);
            // The balances are captured after the payment, so the reissue must add the same credit
            // a second time.
            UnityPlayer.Reissue();
            Assert.Equal((coins + credits[number - 1, 0], gems + credits[number - 1, 1]), (Coins, Gems));
        }
    }
}
