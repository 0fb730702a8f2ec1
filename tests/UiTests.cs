/*
 * Drives the game through HostRun, which takes a newline-separated script of commands (wait,
 * click, text, ls, send, back, prefs, quit) plus a data directory, and returns the printed output
 * that each test searches. SaveWith seeds a fresh data directory with integer preferences so a run
 * starts in a chosen tutorial or save state, and Presses builds repeated tutorial continue clicks.
 * Several tests find the echoed "> back" or "> click" line in the output and check what was
 * printed before and after it. The last test calls BackController directly, without the host.
 */
using System;
using System.IO;
using Xunit;

/// <summary>
/// Tutorials, popups, the back key and the menu, run through the host.
/// </summary>
public class UiTests
{
    const string Entry = "MainUIController/MainCanvas/SimpleTutorialEntry";

    /// <summary>
    /// The ints text is spliced raw into the JSON object, so it must be comma-separated
    /// "\"KEY\":value" pairs; an empty string gives {"ints":{}}.
    /// </summary>
    static string SaveWith(string ints)
    {
        string dir = HostRun.NewDataDir();
        File.WriteAllText(Path.Combine(dir, "prefs.json"), "{\"ints\":{" + ints + "}}");
        return dir;
    }

    /// <summary>
    /// Presses(5) returns five click lines on the same continueButton, and a count of zero returns
    /// an empty script.
    /// </summary>
    static string Presses(int count)
    {
        string script = "";
        for (int i = 0; i < count; i++)
            script += "click " + Entry + "/continueButton\n";
        return script;
    }

    [Fact]
    public void NewSaveRunsTheTutorialThenTheGameAndTheNextStartSkipsIt()
    {
        string dir = HostRun.NewDataDir();
        // The five presses walk the new-save tutorial, and prefs then prints the stored ints so
        // the cleared GAME_TUTORIAL flag can be checked.
        string output = HostRun.Run("wait 2\ntext " + Entry + "\nls GameStartController\n" + Presses(5) + "wait 1\nprefs\nquit\n", dir);
        Assert.Contains(Entry + "/dialogText: Welcome to your own little planet!", output);
        Assert.Contains("MusicPlayerButton (inactive)", output);
        Assert.Contains("Tutorial step 4", output);
        Assert.Contains("Tutorial finished", output);
        Assert.Contains("GAME_TUTORIAL = 0", output);

        // This run reuses the same directory, so it sees the prefs saved by the first run; the
        // missing tutorial load line shows the tutorial was skipped.
        string again = HostRun.Run("wait 2\nquit\n", dir);
        Assert.Contains("Queues all completed", again);
        Assert.DoesNotContain("Tutorial GameSetting/TutorialSteps", again);
    }

    [Fact]
    public void ResetGameRunsTheResetTutorial()
    {
        // GAME_RESET = 1 makes the game load the reset tutorial, and two presses match its two
        // steps.
        string output = HostRun.Run("wait 2\ntext " + Entry + "\n" + Presses(2) + "wait 1\nprefs\nquit\n",
            SaveWith("\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1,\"GAME_RESET\":1"));
        Assert.Contains("Tutorial GameSetting/Tutorial_Reset: 2 steps", output);
        Assert.Contains("Tutorial finished", output);
        Assert.Contains("GAME_RESET = 0", output);
    }

    [Fact]
    public void PatternTutorialCalibratesUnlocksAPatternAndHandsBackToTheGame()
    {
        const string pattern = "MainUIController/MainCanvas/TapWithPatternsTutorialEntry";
        string tap = "click " + pattern + "/continueButton\n";
        string script = "wait 2\n" + tap + tap;
        // These eight taps, each followed by half a second, advance the tutorial before the timed
        // pattern below.
        for (int i = 0; i < 8; i++)
            script += tap + "wait 0.5\n";
        // Steps 3 and 4, then the pattern (tap, tap, rest, tap, tap) one beat (0.55 s) a step.
        script += "wait 3\n" + tap + tap + "wait 0.25\n" + tap + "wait 0.5\n" + tap + "wait 1.05\n" + tap + "wait 0.5\n" + tap
            + "wait 3\nclick " + pattern + "/PatternsTab\n" + tap + tap + "wait 1\nprefs\nquit\n";
        string output = HostRun.Run(script, SaveWith("\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1,\"HIGHEST_INVESTMENT_LEVEL\":3"));
        Assert.Contains("Tutorial GameSetting/TutorialTapWithPatterns: 9 steps", output);
        Assert.Contains("[MusicPlayer] Playing Space Duster", output);
        Assert.Contains("Pattern 2 unlocked", output);
        Assert.Contains("Tutorial finished", output);
        Assert.Contains("HAVE_DONE_PATTERN_TUTORIAL = 1", output);
        Assert.Contains("GAME_TUTORIAL = 0", output);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void QueuedPopupsShowOneAfterTheOtherAndBackDismisses()
    {
        string output = HostRun.Run("wait 2\nsend GameStartController ShowXMasGift\nsend PopupManager ShowLikeFacebookPage\nwait 1\n"
            + "text PopupManager\nback\nwait 1\ntext PopupManager\nprefs\nquit\n",
            SaveWith("\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1"));
        // Position of the echoed back command; output before it belongs to the first popup, output
        // after it to the rest of the queue.
        int back = output.IndexOf("> back");
        int liked = output.IndexOf("PopupManager/SimplePopup1/descriptionText: Enjoying the game? Like our Facebook page!");
        // InRange from 0 also fails when IndexOf returns -1, so the Christmas popup must be shown
        // and must come before back.
        Assert.InRange(output.IndexOf("PopupManager/SimplePopup/descriptionText: Merry Christmas!"), 0, back);
        Assert.True(liked > back);
        Assert.DoesNotContain("PopupManager/SimplePopup/descriptionText", output.Substring(back));
        Assert.Contains("IS_XMAS_GIFT_1 = 0", output);
        Assert.Contains("GAME_GEM = 100", output);
    }

    [Fact]
    public void QueueGoesOnAfterAnEmptyRunAndAFortuneWithoutVideo()
    {
        // The variable is process-wide, so the finally block clears it again even when an
        // assertion throws.
        Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
        try
        {
            string output = HostRun.Run("wait 2\nsend QueueSystem ExecuteQueues\nsend Fortune PlayInQueue\nwait 1\n"
                + "send PopupManager ShowLikeFacebookPage\nwait 1\ntext PopupManager\nquit\n", SaveWith("\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1"));
            Assert.Contains("descriptionText: Enjoying the game? Like our Facebook page!", output);
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_NETWORK", null);
        }
    }

    [Fact]
    public void MenuButtonOpensItsPage()
    {
        string output = HostRun.Run("wait 2\nls MenuController/Pages\nclick MenuController/MenuBar/InvestmentButton\nwait 1\nls MenuController/Pages\nquit\n",
            SaveWith("\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1"));
        // The Investment page is listed as inactive before the click and must not be listed as
        // inactive after it.
        int click = output.IndexOf("> click");
        Assert.InRange(output.IndexOf("Investment (inactive)"), 0, click);
        Assert.DoesNotContain("Investment (inactive)", output.Substring(click));
    }

    [Fact]
    public void BackRunsTheTopHandlerOnceAndSkipsRemovedOnes()
    {
        // Handlers a, b and c are stacked in that order, and b is removed through the hash
        // returned by AddWithHash. The first Back runs c, the second skips the removed b and runs
        // a, and the third finds nothing, giving "ca".
        string calls = "";
        CalviNor.BackController.AddWithHash(() => calls += "a");
        int removed = CalviNor.BackController.AddWithHash(() => calls += "b");
        CalviNor.BackController.AddWithHash(() => calls += "c");
        CalviNor.BackController.Remove(removed);
        CalviNor.BackController.Back();
        CalviNor.BackController.Back();
        CalviNor.BackController.Back();
        Assert.Equal("ca", calls);
    }
}
