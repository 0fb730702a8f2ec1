using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// The boss fight (tutorial, entry popup, battle, pause and flee, result and its resume), run through the host.
/// </summary>
public class BossTests
{
    const string Tutorial = "MainUIController/MainCanvas/BossFightTutorialEntry/";
    const string Entry = "PopupManager/BossFightEntryPopup/";
    const string BossButton = "click MenuController/MenuBar/BossfightMenuButtonImage\n";
    const string Claim = "wait 5\ntext PopupManager/BossFightResultPopup\nclick PopupManager/BossFightResultPopup/confirmButton\n";

    /// <summary>Taps on the beat of 0.5 s (a click is a 0.05 s frame).</summary>
    static string Beats(string path, int count)
    {
        return HostRun.Repeat("wait 0.45\nclick " + path + "\n", count);
    }

    /// <summary>From the entry popup's first page: the song at row, then start.</summary>
    static string PickAndStart(int row)
    {
        return "click " + Entry + "nextButton\nwait 1\nclick " + Entry + "Song/Content/SongTable/BossFightSongCell_" + row + "\nclick " + Entry + "nextButton\n";
    }

    [Fact]
    public void TutorialFightWonAndClaimedThenTimeOutThenFleeResumedAfterRestart()
    {
        string dir = HostRun.ReturningPlayer("\"PEOPLE_COUNT\":490,\"HIGHEST_INVESTMENT_LEVEL\":6");
        string continueButton = "click " + Tutorial + "continueButton\n";
        // the tutorial: combo 10 (after 8 calibration taps) readies the fight; its steps open the popup, pick song 0 and start
        string script = "wait 2\nsend MusicPlayerNew ShowMusicPlayer\nwait 1\nclick PopupManager/MusicPlayerPopup/Library/Table/Content/LibraryMusicViewCell_0\nback\nwait 1\n"
            + HostRun.Repeat(continueButton, 3) + Beats(Tutorial + "continueButton", 18) + "click " + Tutorial + "BossfightMenuButtonImage\nwait 1\n"
            + HostRun.Repeat(continueButton, 3) + "click " + Tutorial + "nextButton\nwait 1\n" + continueButton + "click " + Tutorial + "BossFightSongCell_0\nwait 1\n"
            + continueButton + "click " + Tutorial + "nextButton\nwait 6\n" + HostRun.Repeat(continueButton, 3) + Beats(Tutorial + "continueButton", 12)
            + "text BossFightUIController/InfoBar/HPInfo/CurrentHPText\n" + Beats("ScrollInput", 7)
            + "wait 2\nclick BossFightController/VictoryObject/Button\n" + Claim
            // a second fight left to time out, readied by the combo (8 calibration taps on the resumed song, one on the beat)
            + Beats("ScrollInput", 9) + BossButton + PickAndStart(1) + "wait 320\nclick BossFightController/DefeatObject/Button\n" + Claim
            // a third: a missed beat costs time, the pause stops the clock, then flee and quit before claiming
            + Beats("ScrollInput", 9) + BossButton + PickAndStart(2) + "wait 6\n" + Beats("ScrollInput", 8) + "wait 0.2\nclick ScrollInput\n"
            + "click BossFightUIController/InfoBar/PauseButton\ntext BossFightUIController/InfoBar/Timer\nwait 10\ntext BossFightUIController/InfoBar/Timer\n"
            + "click PopupManager/BossFightPausePopup/MainPage/FleeButton\nclick PopupManager/BossFightPausePopup/FleePage/YesButton\nwait 3\nprefs\nquit\n";
        string output = HostRun.Run(script, dir);
        Assert.Contains("Tutorial GameSetting/TutorialBossFight", output);
        Assert.Contains("[TapWithBeat] Boss fight ready at combo 10", output);
        Assert.Contains("Tutorial finished", output);
        // power 500 at the screen's middle: 700 a hit, 1050 when the song's key is the boss's (random) weakness
        Assert.Matches("CurrentHPText: (4.30|3.95) K", output);
        Assert.Contains("titleText: Congratulations!\nPopupManager/BossFightResultPopup/descriptionText: You got 5 gems!", output);
        Assert.Contains("ActionController: Gem 5 from Gift, now 5", output);
        Assert.Contains("Boss fight result claimed: reward 5, bosses defeated 1", output);
        Assert.Contains("Boss fight result claimed: reward -1, bosses defeated 1", output);
        Assert.Contains("MissTimePunishment(Clone)/Time: -6s", output);
        Assert.Equal(3, output.Split("TimeLimitSecText: 49\n").Length);
        Assert.Contains("UNCLAIMED_BOSSFIGHT_REWARD = -1", output);
        Assert.DoesNotMatch("Exception|Error:", output);

        string restart = HostRun.Run("wait 5\nclick BossFightController/DefeatObject/Button\n" + Claim + "prefs\nquit\n", dir);
        Assert.Contains("titleText: Oops!", restart);
        Assert.Contains("Boss fight result claimed: reward -1, bosses defeated 1", restart);
        Assert.Contains("UNCLAIMED_BOSSFIGHT_REWARD = 0", restart);
    }

    [Fact]
    public void ClosedEntryPopupTakesNoBackKeyAndAQuickNextFightKeepsItsBoss()
    {
        const string ready = "send TapWithBeat set_Combo 10\n" + BossButton;
        string output = HostRun.Run("wait 3\n" + ready + "wait 1\nback\nwait 1\nback\n"
            // a fight fled, then the next one started within the 5 s the fled boss is kept
            + ready + PickAndStart(0) + "wait 7\nclick BossFightUIController/InfoBar/PauseButton\nclick PopupManager/BossFightPausePopup/MainPage/FleeButton\n"
            + "click PopupManager/BossFightPausePopup/FleePage/YesButton\nwait 3\nclick BossFightController/DefeatObject/Button\n"
            + ready + PickAndStart(1) + "wait 7\nls BossFightController/planetCenter\nquit\n", HostRun.ReturningPlayer("\"PEOPLE_COUNT\":490,\"BOSS_MODE_UNLOCKED\":1"));
        Assert.Contains("> back\nBackController: nothing to go back to", output);
        string boss = output.Substring(output.LastIndexOf("> ls"));
        Assert.Equal(2, boss.Split("ufo_1(Clone)").Length);
        Assert.Contains("VortexTornado_loop(Clone) [ParticleSystem]", boss);
    }

    [Fact]
    public void BossButtonOpensNothingUntilTheComboReadiesTheFight()
    {
        string output = HostRun.Run("wait 3\ntext MenuController/MenuBar/BossfightMenuButtonImage\n" + BossButton + "ls PopupManager\nquit\n", HostRun.ReturningPlayer("\"PEOPLE_COUNT\":490,\"BOSS_MODE_UNLOCKED\":1"));
        Assert.Contains("BossfightMenuButtonImage/ComboLeft: Combos left: 10", output);
        Assert.DoesNotContain("BossFightEntryPopup", output);
    }
}
