/*
 * Checks tasks, achievements, game services, cloud save, settings, the daily reward, the store,
 * notifications and sharing, mostly by running host scripts through HostRun.Run on a
 * returning-player save with chosen prefs and reading the printed log and the prefs dump. The paid
 * purchase test runs Program.Main in this process instead, with VirtualGoods.PayForTests set,
 * Console redirected and GAME_DATA_DIR pointed at its folder, then restores all three. The
 * reminder test sets TZ in this process so the started host inherits it. The last test calls
 * LeaderBoard.GetReward directly.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// Tasks, achievements, game services and cloud save, settings, Facebook, the store, notifications
/// and sharing, run through the host.
/// </summary>
public class ServicesTests
{
    const string StoreTabs = "MenuController/Pages/Purchase/StoreTabs";
    /// <summary>
    /// Ends in a menu path, so callers append the button name, such as SignIn or Cloud.
    /// </summary>
    const string GameServices = "click MenuController/MenuBar/GameServiceButton\nclick ServicesUI/GameServiceMenu/";

    [Fact]
    public void TapTaskCompletesAndCollectingDrawsTheNext()
    {
        // the first preset task is tapping MinerLevel * 25 times
        string output = HostRun.Run("wait 2\n" + HostRun.Repeat("click ScrollInput\n", 25) + "click ServicesUI/TaskButton\nwait 1\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"MINER_LEVEL\":1"));
        // With MINER_LEVEL 1 the target is 1 * 25 taps, so the 25 clicks complete it before the
        // task button collects it.
        Assert.Contains("TaksController: Task Completed", output);
        Assert.Contains("taskCompleted = 1", output);
        Assert.Contains("CURRENT_TASK = 1", output);
    }

    [Fact]
    public void ReachedAchievementIsUnlockedSavedAndPosted()
    {
        // one tap short of the tap achievement (27, a live one), signed in to game services; then the page opened
        string output = HostRun.Run("wait 2\n" + GameServices + "SignIn\nwait 1\nclick ScrollInput\nwait 6\nprefs\n"
            + "click MainUIController/MainCanvas/Toggles/AchievementsTab\nls MainUIController/MainCanvas/Toggles/AchievementsView/Table\nquit\n",
            HostRun.ReturningPlayer("\"tapAllTime\":999"));
        // 999 taps saved plus the one click reach the achievement; the wait of 6 gives the unlock
        // and post time before prefs is printed.
        Assert.Contains("Achievement Unlocked - 27", output);
        Assert.Contains("ACHIEVEMENT_27 = 1", output);
        Assert.Contains("POSTED_ACHIEVEMENT_27 = 0", output);
        Assert.Contains("AchievementCell_28 [", output);
    }

    [Fact]
    public void CloudSaveAndLoadRestoresTheSave()
    {
        string cloud = "PopupManager/SettingPopup/CloudView/";
        // The wait of 61 s after signing in lets the host report its score before the cloud menu
        // is used.
        string output = HostRun.Run("wait 2\n" + GameServices + "SignIn\nwait 1\nwait 61\n"
            + "click MenuController/MenuBar/GameServiceButton\ntext ServicesUI/GameServiceMenu\nclick ServicesUI/GameServiceMenu/Cloud\nwait 1\nclick " + cloud + "Save\nwait 1\n"
            + "click MenuController/MenuBar/PurchaseButton\nclick " + StoreTabs + "/ExchangeTab\nclick " + StoreTabs + "/ExchangeView/Table/StoreCell_0/buyButton\nwait 1\n"
            + "click " + cloud + "Load\nwait 3\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"GAME_GEM\":100"));
        // The save holds 100 gems; the exchange spends 10 after the cloud save, and loading must
        // bring the count back to 100.
        Assert.Contains("report score success,code: YOUR_LEADERBOARD_ID_PEOPLE", output);
        Assert.Contains("SignIn/Label: Sign out", output);
        Assert.Contains("#Cloud: Saved in cloud", output);
        Assert.Contains("Exchanged 10 gems", output);
        Assert.Contains("#Cloud: save restored, restarting", output);
        Assert.Contains("GAME_GEM = 100", output);
    }

    [Fact]
    public void MusicSwitchIsSavedAndFollowed()
    {
        // a new save: the first-run tutorial's looping music plays
        string output = HostRun.Run("wait 2\nclick ServicesUI/SettingButton\nwait 1\nclick PopupManager/SettingPopup/SettingView/Music\n"
            + "text PopupManager/SettingPopup/SettingView/Music\nprefs\nclick PopupManager/SettingPopup/SettingView/Music\nquit\n");
        // Run without a save folder, so HostRun makes a new one and the first-run tutorial plays.
        Assert.Contains("SettingView/Music/Status: Off", output);
        Assert.Contains("Music = 0", output);
        Assert.Contains("SoundManager: music silent", output);
        // Split gives 3 parts for 2 matches: the music plays at start and again after the second
        // click turns it back on.
        Assert.Equal(3, output.Split("SoundManager: music playing loadingBGM").Length);
    }

    [Fact]
    public void DailyRewardOnceADay()
    {
        string output = HostRun.Run("wait 2\nclick ServicesUI/LeaderBoard/InviteFriendButton\nwait 2\n"
            + "click ServicesUI/LeaderBoard/RewardButton\nwait 2\nclick ServicesUI/LeaderBoard/RewardButton\nwait 2\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"GAME_GEM\":0"));
        // The reward button is clicked twice but pays once, so the gems go from 0 to 25, not 50.
        Assert.Contains("score 0 published", output);
        Assert.Contains("LeaderBoard: daily reward 25", output);
        Assert.Contains("GAME_GEM = 25", output);
    }

    [Fact]
    public void UnpaidPurchaseRestoreAndExchange()
    {
        string output = HostRun.Run("wait 2\nclick MenuController/MenuBar/PurchaseButton\nwait 1\n"
            + "click " + StoreTabs + "/GemsView/Table/StoreCell_0/buyButton\nwait 1\n"
            + "click " + StoreTabs + "/GemsView/Restore\nwait 1\n"
            + "click " + StoreTabs + "/ExchangeTab\nwait 1\n"
            + "click " + StoreTabs + "/ExchangeView/Table/StoreCell_0/buyButton\nwait 1\n"
            + "click " + StoreTabs + "/ExchangeView/Table/StoreCell_0/buyButton\nwait 1\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"GAME_GEM\":15"));
        // Without the test flag billing declines, and restore finds nothing owned.
        Assert.Contains("purchase package01: Payment declined", output);
        Assert.Contains("ActionController: Purchase failed", output);
        Assert.Contains("restore: 0 good(s) owned", output);
        // 15 gems pay one exchange of 10; the 5 left are too few for the second.
        Assert.Contains("Exchanged 10 gems", output);
        Assert.Contains("Not enough gems for exchange 0", output);
        Assert.Contains("GAME_GEM = 5", output);
    }

    /// <summary>
    /// Only a test's own call makes billing pay, so the host's start runs here in this process, with a
    /// script file: a gem package, then a supercharge, bought from their store cells.
    /// </summary>
    [Fact]
    public void PaidPurchaseGrantsTheGemsAndTheSupercharge()
    {
        string dir = HostRun.ReturningPlayer("\"GAME_GEM\":15");
        string script = Path.Combine(dir, "script.txt");
        File.WriteAllText(script, "wait 2\nclick MenuController/MenuBar/PurchaseButton\nwait 1\n"
            + "click " + StoreTabs + "/GemsView/Table/StoreCell_0/buyButton\nwait 1\n"
            + "click " + StoreTabs + "/SuperChargesTab\nwait 1\nclick " + StoreTabs + "/SuperChargesView/Table/StoreCell_0/buyButton\nwait 1\nback\nprefs\nquit\n");
        // Tests run one at a time by the assembly attribute in HostRun, so these process-wide
        // changes do not overlap another test.
        string oldDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR"), oldApi = Environment.GetEnvironmentVariable("GAME_API_URL");
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dir);
        // The static flag makes the in-process billing pay, which a separate host process would
        // not see.
        Muneris.Virtualgood.VirtualGoods.PayForTests = true;
        Console.SetOut(output);
        try
        {
            // The script path is passed as the argument, since standard input is not redirected in
            // this process.
            Program.Main(new[] { script });
        }
        finally
        {
            Console.SetOut(console);
            Muneris.Virtualgood.VirtualGoods.PayForTests = false;
            // the host's subprocesses of the other tests start their own server and use their own folder
            Environment.SetEnvironmentVariable("GAME_DATA_DIR", oldDir);
            Environment.SetEnvironmentVariable("GAME_API_URL", oldApi);
        }
        // package01 adds 20 gems to the 15 saved, giving 35.
        Assert.Contains("purchase package01: paid", output.ToString());
        Assert.Contains("GAME_GEM = 35", output.ToString());
        // supercharge04 is effect 37, which doubles the daily gem reward (25)
        Assert.Contains("MAX_DAILY_GEM_REWARD = 50", output.ToString());
    }

    /// <summary>
    /// The reminder is scheduled only between 10:00 and 22:00 local time, so the host runs at noon
    /// of a time zone chosen from the clock.
    /// </summary>
    [Fact]
    public void PauseSchedulesTheReminderAndResumeCancelsIt()
    {
        // Etc/GMT names count the other way, so Etc/GMT-3 is UTC+3: at 09:00 UTC the offset is 3
        // and local time is noon; at 20:00 UTC it is -8, giving Etc/GMT+8, UTC-8, also noon.
        // Offsets run from -11 to 12.
        int offset = 12 - DateTime.UtcNow.Hour;
        string old = Environment.GetEnvironmentVariable("TZ");
        Environment.SetEnvironmentVariable("TZ", offset >= 0 ? "Etc/GMT-" + offset : "Etc/GMT+" + (-offset));
        string output;
        try
        {
            // The host process copies this process's environment, so it runs in the chosen zone.
            output = HostRun.Run("wait 2\npause\nresume\nquit\n", HostRun.ReturningPlayer());
        }
        finally
        {
            // Restored even when Run throws, so later tests keep the machine's zone.
            Environment.SetEnvironmentVariable("TZ", old);
        }
        Assert.Contains("[Notification stand-in] scheduled", output);
        Assert.Contains("[Notification stand-in] cancelled 1 notification(s)", output);
    }

    [Fact]
    public void ShareSelfieHandsThePictureOverAndBringsTheUiBack()
    {
        // The text and first ls run while the frame shows; the wait of 3 s lets its dissolve
        // finish before the last ls.
        string output = HostRun.Run("wait 2\nclick ServicesUI/ShareButton\nwait 1\ntext ServicesUI/ShareSelfieContainer\nls ServicesUI/ShareSelfieContainer\nwait 3\nls ServicesUI/ShareSelfieContainer\nquit\n",
            HostRun.ReturningPlayer());
        Assert.Contains("PlanetName: Groovy", output);
        Assert.Contains("[Share stand-in] shared selfie.png", output);
        // the frame's dissolve ends by bringing the main UI back and destroying the frame
        Assert.Contains("ShareSelfieController", output.Substring(output.IndexOf("> ls")));
        Assert.DoesNotContain("ShareSelfieController", output.Substring(output.LastIndexOf("> ls")));
    }

    [Fact]
    public void CloudLoadWithNoSavedGameTellsThePlayer()
    {
        string output = HostRun.Run("wait 2\n" + GameServices + "Cloud\nwait 1\nclick PopupManager/SettingPopup/CloudView/Load\nwait 2\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"GAME_GEM\":7"));
        // With nothing saved in the cloud, loading is cancelled and the 7 gems stay.
        Assert.Contains("#Cloud: load cancelled UserClosedUI", output);
        Assert.Contains("GAME_GEM = 7", output);
    }

    [Fact]
    public void DailyRewardGoesDownWithRank()
    {
        // Rank 1 gets 25, rank 2 half of it, rounded down, and rank 30 still gets 1.
        Assert.Equal(25, LeaderBoard.GetReward(1));
        Assert.Equal(12, LeaderBoard.GetReward(2));
        Assert.Equal(1, LeaderBoard.GetReward(30));
    }
}
