/*
 * Drives the game through HostRun.Run with newline-separated host commands and checks its log and
 * the prefs dumps in the output. HostRun.ReturningPlayer seeds a save folder from JSON fragments,
 * and the second fragment carries GAME_CASH as a quoted string. Cash collects the GAME_CASH values
 * so that a test can subtract two dumps taken around an action. Now stamps LAST_ACTIVE_TIME with
 * the current time. Runs given the same folder share one save, which lets the offline and boost
 * tests span a restart. The last two tests call Calculation directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// Cash that is earned, spent and kept: the data, taps, income, purchases, the offline claim, timed
/// boosts and the planet reset, run through the host; then the rules they rest on.
/// </summary>
public class EconomyTests
{
    /// <summary>Opens the menu's investment page; its view's path.</summary>
    const string OpenInvestments = "click MenuController/MenuBar/InvestmentButton\n";
    /// <summary>
    /// Ends with a slash so that child names are appended directly. BaseUpgrade below has none, so
    /// its users add "/" before a child, and they also pass it alone to text.
    /// </summary>
    const string Investments = "MenuController/Pages/Investment/InvestmentView/";
    /// <summary>Opens the menu's base-upgrade page; its view's path.</summary>
    public const string OpenBaseUpgrade = "click MenuController/MenuBar/BaseUpgradeButton\n";
    public const string BaseUpgrade = "MenuController/Pages/BaseUpgrade/BaseUpgradeView";

    /// <summary>The GAME_CASH values that the prefs commands printed, in order.</summary>
    static List<double> Cash(string output)
    {
        // One value per GAME_CASH line, in output order, so with one prefs command per snapshot,
        // index i is the i-th dump; a dump without that line shifts every later index. Parsing
        // with the invariant culture makes the decimal point read the same under any machine
        // culture.
        List<double> values = new List<double>();
        foreach (string line in output.Split('\n'))
            if (line.StartsWith("GAME_CASH = "))
                values.Add(double.Parse(line.Substring("GAME_CASH = ".Length), System.Globalization.CultureInfo.InvariantCulture));
        return values;
    }

    static long Now
    {
        // Unix seconds. Passing this as LAST_ACTIVE_TIME makes the player look just active, and
        // Now - 30 makes a 30 s absence.
        get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
    }

    [Fact]
    public void ConfigurationLoadsWithoutFailure()
    {
        // The 90 checked here is the miner cap that NothingBoughtPastTheTopMiner relies on.
        string output = HostRun.Run("wait 2\nquit\n");
        Assert.Contains("MaxMinerLevel: 90", output);
        Assert.Contains("MaxOfflineContainerLevel: 40", output);
        Assert.Contains("Task Number: 7", output);
        Assert.Contains("Total Effect Number: 36", output);
        Assert.Contains("Queues all completed", output);
        Assert.DoesNotContain("Data Fail", output);
    }

    [Fact]
    public void TapEarnsTheTapIncreaseAndIsSaved()
    {
        // the first tap after turning the planet pays too
        string output = HostRun.Run("wait 2\ndrag ScrollInput -150\nclick ScrollInput\nclick ScrollInput\nwait 1\nprefs\nquit\n", HostRun.ReturningPlayer("\"MINER_LEVEL\":5"));
        // Two taps at level 5 pay 8 each, the tap increase that BuyMinersAndAContainer shows for
        // level 5: 2 × 8 = 16.
        Assert.Contains("GAME_CASH = 16", output);
    }

    [Fact]
    public void InvestmentIncomeEachSecond()
    {
        List<double> cash = Cash(HostRun.Run("wait 2\nprefs\nwait 10\nprefs\nquit\n", HostRun.ReturningPlayer("\"INVESTMENT_2\":1,\"HIGHEST_INVESTMENT_LEVEL\":2,\"LAST_ACTIVE_TIME\":" + Now)));
        // Ten seconds pass between the two dumps, so 60 means the one level-2 investment yields 6
        // a second.
        Assert.Equal(60, cash[1] - cash[0]);
    }

    [Fact]
    public void BuyABuildingAndNotWithTooLittleCash()
    {
        string output = HostRun.Run("wait 1\n" + OpenInvestments + "click " + Investments + "Investment1/buyButton\nwait 1\ntext " + Investments + "Investment1\n"
            + "click " + Investments + "Investment2/buyButton\nsend " + Investments + "Investment2 OnClickBuy\nwait 1\nprefs\nquit\n", HostRun.ReturningPlayer("", "\"GAME_CASH\":\"50\""));
        // With 50 cash, investment 1 costs 10 and leaves 40, and its next price is 11.5 (10 ×
        // 1.15). Investment 2 is refused both through its button and through a direct OnClickBuy
        // send, and neither writes an INVESTMENT_2 key.
        Assert.Contains("ActionController: Investment 1 bought for 10, owned 1", output);
        Assert.Contains("Investment1/priceText: 11.5", output);
        Assert.Contains("Add people: 1", output);
        Assert.Contains("Not enough cash for investment 2", output);
        Assert.Contains("INVESTMENT_1 = 1", output);
        Assert.DoesNotContain("INVESTMENT_2", output);
    }

    [Fact]
    public void BuyMinersAndAContainer()
    {
        string buyMiner = "click " + BaseUpgrade + "/Miner/buyButton\n";
        string output = HostRun.Run("wait 1\n" + OpenBaseUpgrade + buyMiner + buyMiner + buyMiner + buyMiner
            + "click " + BaseUpgrade + "/OfflineContainer/buyButton\nwait 1\ntext " + BaseUpgrade + "\nprefs\nquit\n",
            HostRun.ReturningPlayer("", "\"GAME_CASH\":\"300\""));
        // Four clicks take the miner from level 1 to 5, and the last costs 76. Each description
        // shows the current level's value and then the next level's.
        Assert.Contains("ActionController: Miner 5 bought for 76, tap increase 8", output);
        Assert.Contains("Miner/descriptionText: Per tap: 8 > 11", output);
        Assert.Contains("OfflineContainer/descriptionText: Storage: 1.2 K > 2.18 K", output);
        Assert.Contains("MINER_LEVEL = 5", output);
        Assert.Contains("BASE_BUILDING_LEVEL = 1", output);
        Assert.Contains("OFFLINE_CONTAINER_LEVEL = 2", output);
    }

    [Fact]
    public void OfflineEarningsAfterAMinuteAway()
    {
        string dir = HostRun.ReturningPlayer("\"INVESTMENT_1\":2,\"HIGHEST_INVESTMENT_LEVEL\":1,\"GAME_TIME_COUNT_DOWN\":3600,\"LAST_ACTIVE_TIME\":" + Now);
        HostRun.Run("wait 1\nquit\n", dir);
        // away for 100 s: the last active time the quit saved, moved back
        string prefs = Path.Combine(dir, "prefs.json");
        string json = File.ReadAllText(prefs);
        // Finds the number after the key as the quit wrote it (note the space after the colon), up
        // to the next comma, newline or brace, and writes it back 100 smaller, e.g. 5000 becomes
        // 4900.
        int start = json.IndexOf("\"LAST_ACTIVE_TIME\": ") + "\"LAST_ACTIVE_TIME\": ".Length;
        int end = json.IndexOfAny(new[] { ',', '\n', '}' }, start);
        File.WriteAllText(prefs, json.Substring(0, start) + (long.Parse(json.Substring(start, end - start)) - 100) + json.Substring(end));

        string output = HostRun.Run("wait 1\ntext PopupManager/OfflineBonus/OfflineBonusValue\nclick PopupManager/OfflineBonus/Button_Collect\nprefs\nquit\n", dir);
        // Patterns, not exact values: two level-1 investments over about 100 s, plus the seconds
        // that pass between the runs, land somewhere in the 200s.
        Assert.Matches("ActionController: Offline Claim has: 2[0-9][0-9]", output);
        Assert.Matches("OfflineBonusValue: 2[0-9][0-9]", output);
        Assert.Matches("ActionController: Offline claim collected: 2[0-9][0-9]", output);
        Assert.Contains("IS_OFFLINE_CLAIM = 0", output);
        // the free spin's hour ran on while away
        Assert.Matches("GAME_TIME_COUNT_DOWN = 34[89][0-9]", output);
    }

    [Fact]
    public void TimedBoostFromAUfoResumesAfterARestartAndEnds()
    {
        // a UFO carrying the tap boost (x3 for 30 s) is shot down; the game quits during the boost
        string dir = HostRun.ReturningPlayer("\"LAST_ACTIVE_TIME\":" + Now);
        string shoot = "";
        for (int i = 0; i < 70; i++)
            shoot += "wait 0.5\nclick UFO/UfoTransform\n";
        const string tap = "prefs\nclick ScrollInput\nwait 1\nprefs\n";
        // 70 shots half a second apart (35 s) follow sending SetEncounter 4 to the UFO. With the
        // boost, one tap adds 3 instead of 1.
        List<double> cash = Cash(HostRun.Run("wait 2\nsend UFO SetEncounter 4\n" + shoot + tap + "quit\n", dir));
        Assert.Equal(3, cash[1] - cash[0]);

        // A second run on the same folder. cash[0] and cash[1] bracket a tap that is still boosted
        // after the restart; cash[2] and cash[3] bracket one taken after the 30 s wait, back to 1.
        string output = HostRun.Run("wait 2\n" + tap + "text CountDownController\nwait 30\n" + tap + "quit\n", dir);
        cash = Cash(output);
        Assert.Equal(3, cash[1] - cash[0]);
        Assert.Contains("Bar1/Text: Tap 3x", output);
        Assert.Contains("TapEffectPeriod: 0", output);
        Assert.Equal(1, cash[3] - cash[2]);
    }

    [Fact]
    public void ResetThePlanet()
    {
        string output = HostRun.Run("wait 1\n" + OpenInvestments + "click " + Investments + "ResetPlanet\nclick PopupManager/SimplePopup/confirmButton\nwait 2\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"LAST_ACTIVE_TIME\":" + Now + ",\"HIGHEST_INVESTMENT_LEVEL\":10,\"INVESTMENT_10\":1,\"HIGHEST_PEOPLE_LEVEL\":1,\"PEOPLE_1\":2,\"PEOPLE_COUNT\":2", "\"GAME_CASH\":\"5000\""));
        // HIGHEST_INVESTMENT_LEVEL 10 offers the reset, and 9 hides it (next test). The reset
        // keeps the two people as PERMANENT_PEOPLE_COUNT and clears cash and the investment.
        Assert.Contains("InvestmentView: Planet reset 1", output);
        Assert.Contains("Tutorial GameSetting/Tutorial_Reset", output);
        Assert.Contains("GAME_RESET = 1", output);
        Assert.Contains("GAME_RESET_NUMBER = 1", output);
        Assert.Contains("PERMANENT_PEOPLE_COUNT = 2", output);
        Assert.Contains("GAME_CASH = 0", output);
        Assert.DoesNotContain("INVESTMENT_10", output);
    }

    [Fact]
    public void ResetIsNotOfferedBelowTheResetLevel()
    {
        string output = HostRun.Run("wait 1\n" + OpenInvestments + "ls " + Investments + "\nquit\n", HostRun.ReturningPlayer("\"HIGHEST_INVESTMENT_LEVEL\":9,\"INVESTMENT_9\":1"));
        Assert.Contains("ResetPlanet (inactive)", output);
    }

    [Fact]
    public void NoOfflineClaimWithinAMinute()
    {
        string output = HostRun.Run("wait 1\nquit\n", HostRun.ReturningPlayer("\"INVESTMENT_1\":1,\"HIGHEST_INVESTMENT_LEVEL\":1,\"LAST_ACTIVE_TIME\":" + (Now - 30)));
        Assert.DoesNotContain("Offline Claim has", output);
    }

    [Fact]
    public void NoIncomeWhilePaused()
    {
        List<double> cash = Cash(HostRun.Run("wait 2\npause\nprefs\nwait 5\nprefs\nquit\n", HostRun.ReturningPlayer("\"INVESTMENT_2\":1,\"HIGHEST_INVESTMENT_LEVEL\":2,\"LAST_ACTIVE_TIME\":" + Now)));
        // The first dump must show earnings, so an equal second one proves that the pause stopped
        // income, not that none was earned.
        Assert.True(cash[0] > 0);
        Assert.Equal(cash[0], cash[1]);
    }

    [Fact]
    public void NothingBoughtPastTheTopMiner()
    {
        // Level 90 is MaxMinerLevel, and 1e30 cash rules out the price as the reason nothing is
        // bought.
        string output = HostRun.Run("wait 1\n" + OpenBaseUpgrade + "send " + BaseUpgrade + "/Miner OnClickBuy\ntext " + BaseUpgrade + "/Miner\nprefs\nquit\n", HostRun.ReturningPlayer("\"MINER_LEVEL\":90", "\"GAME_CASH\":\"1e30\""));
        Assert.Contains("Miner/priceText: MAX", output);
        Assert.Contains("MINER_LEVEL = 90", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void RandomIdFollowsTheWeights()
    {
        // Weights 0, 3 and 1: id 1 must never appear, and id 2 should come about 3000 times in
        // 4000 (three quarters), checked within ±300.
        List<ProbabilitySet> list = new List<ProbabilitySet> { new ProbabilitySet(1, 0), new ProbabilitySet(2, 3), new ProbabilitySet(3, 1) };
        int twos = 0;
        for (int i = 0; i < 4000; i++)
        {
            int id = Calculation.GetRandomID(list);
            Assert.NotEqual(1, id);
            if (id == 2)
                twos++;
        }
        Assert.InRange(twos, 2700, 3300);
        // With every weight zero the result is 0, which is not the id of any entry in the list.
        Assert.Equal(0, Calculation.GetRandomID(new List<ProbabilitySet> { new ProbabilitySet(5, 0) }));
    }

    [Fact]
    public void SignificantDisplayCutsToItsUnit()
    {
        string unit;
        // 12399 with 3 significant digits is 12.399 K, cut to 12.3 rather than rounded to 12.4.
        // Likewise 999.9 gives 999 with no unit rather than 1 K. The overload without the out
        // parameter returns the value and the unit joined by a space.
        Assert.Equal("12.3", Calculation.GetSignificantDisplay(12399, out unit, 3));
        Assert.Equal("K", unit);
        Assert.Equal("999", Calculation.GetSignificantDisplay(999.9, out unit, 3));
        Assert.Equal("", unit);
        Assert.Equal("1.5 M", Calculation.GetSignificantDisplay(1500000, 3));
    }
}
