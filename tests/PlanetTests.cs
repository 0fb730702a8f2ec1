using System.IO;
using System.Text;
using Xunit;

/// <summary>
/// The planet (turning it, the buildings and miners bought), the UFO, the fortune card and the jukebox,
/// run through the host on a save past the tutorial.
/// </summary>
public class PlanetTests
{
    const string Casino = "MenuController/Pages/Casino/CasinoView/";

    [Fact]
    public void DraggingThePlanetTurnsItsBuildings()
    {
        string output = HostRun.Run("wait 5\ndrag ScrollInput -150\nwait 1\nls PlanetController/Planet/BuildingGroup\nprefs\n"
            + "drag ScrollInput 150\nwait 1\nls PlanetController/Planet/BuildingGroup\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"INVESTMENT_1\":1,\"HIGHEST_INVESTMENT_LEVEL\":1"));
        int back = output.IndexOf("> drag ScrollInput 150");
        Assert.Contains("Tier_1(Clone) (inactive)", output.Substring(0, back));
        Assert.Contains("FOCUSING_BUILDING = -2", output.Substring(0, back));
        Assert.Contains("  Tier_1(Clone) [", output.Substring(back));
        Assert.Contains("FOCUSING_BUILDING = 0", output.Substring(back));
    }

    [Fact]
    public void BoughtBuildingSpawnsWithItsPeople()
    {
        string output = HostRun.Run("wait 5\nclick MenuController/MenuBar/InvestmentButton\nclick MenuController/Pages/Investment/InvestmentView/Investment2/buyButton\nwait 2\nls PlanetController/Planet\nprefs\nquit\n",
            HostRun.ReturningPlayer("\"INVESTMENT_1\":1,\"HIGHEST_INVESTMENT_LEVEL\":1", "\"GAME_CASH\":\"100000\""));
        Assert.Contains("Add people: 2", output);
        Assert.Contains("    Tier_2(Clone) [", output);
        Assert.Contains("People_2", output);
        Assert.Contains("PEOPLE_2 = 1", output);
    }

    [Fact]
    public void MinerOfHigherLevelUpgradesTheBaseBuilding()
    {
        string output = HostRun.Run("wait 5\n" + EconomyTests.OpenBaseUpgrade + "click " + EconomyTests.BaseUpgrade + "/Miner/buyButton\nwait 1\nls PlanetController/Planet/BuildingGroup\nquit\n",
            HostRun.ReturningPlayer("\"MINER_LEVEL\":4", "\"GAME_CASH\":\"100000\""));
        Assert.Contains("Tier_0_2(Clone) [", output);
        Assert.DoesNotContain("Tier_0_1(Clone)", output);
    }

    [Fact]
    public void ClickedUfoPaysItsRewardOrOffersAVideo()
    {
        // Clicked as soon as it shows; the video kind (one UFO in seven) is taken and watched.
        string output = HostRun.Run(HostRun.Repeat("click UFO/UfoTransform\nclick PopupManager/VideoOfferPopup/confirmButton\n"
            + "click PopupManager/SimplePopup/dismissButton\nwait 1\n", 1200) + "quit\n", HostRun.ReturningPlayer());
        Assert.Contains("Source: UFO Reward", output);
        Assert.Contains("get reward from satellite", output);
    }

    [Fact]
    public void EveryUfoEndsWhateverCameBeforeOrMeanwhile()
    {
        // Each saucer is sent at once and shot: given an effect after a saucer that drew the video kind,
        // skipped while it explodes, and with a popup open as it explodes (no video offer then).
        const string shoot = "send UFO Play\nclick UFO/UfoTransform\n";
        string output = HostRun.Run("wait 2\n" + HostRun.Repeat("send UFO SetEncounter 1\n" + shoot + "wait 2\n", 40)
            + "send UFO SetEncounter 1\n" + shoot + "send EncounterController EndUFO\nwait 2\n"
            + HostRun.Repeat(shoot + "send PopupManager ShowLikeFacebookPage\nwait 2\nclick PopupManager/SimplePopup/dismissButton\n", 80)
            + "quit\n", HostRun.ReturningPlayer());
        Assert.DoesNotContain("KeyNotFoundException", output);
        Assert.Equal(41, output.Split("Gain 30 cash from EventCard").Length - 1);
        Assert.DoesNotContain("Start Go Away", output);
        // about one in seven is the video kind, which pays nothing here; the rest pay
        Assert.InRange(output.Split("Source: UFO Reward").Length - 1, 40, 80);
    }

    [Fact]
    public void UfoLeftAloneKidnapsAPersonAndFliesOff()
    {
        string output = HostRun.Run("wait 70\nprefs\nquit\n", HostRun.ReturningPlayer("\"PEOPLE_1\":20,\"PEOPLE_COUNT\":20,\"HIGHEST_PEOPLE_LEVEL\":1"));
        // The first one taken is the base's person (not saved) or one of the 20.
        Assert.Matches("People kidnapped: (0, total 20|1, total 19)", output);
        Assert.Contains("Start Go Away", output);
    }

    [Fact]
    public void FortuneCardTakenThenDoubled()
    {
        // The next card waits out a tap boost the first one may give (30 s).
        string output = HostRun.Run("wait 11\nclick FortuneButton\nwait 1\ndrag FortunePopUp/Disk1 0 100\nclick FortunePopUp/OkayButton\n"
            + "wait 45\nclick FortuneButton\nwait 1\ndrag FortunePopUp/Disk0 0 100\nclick FortunePopUp/FreeButton\nwait 1\n"
            + "click PopupManager/SimplePopup/dismissButton\nwait 1\nquit\n", HostRun.ReturningPlayer());
        Assert.Contains("fortune_accept_", output);
        Assert.Contains("; x 1", output);
        Assert.Contains("video ad: incentivized_result_complete", output);
        Assert.True(output.Contains("; x 2") || output.Contains("fortune_skip_free"));
    }

    [Fact]
    public void FreeSpinThenStandardWithAndWithoutGemsThenUnpaidPremium()
    {
        // Spin rewards are applied when the jukebox closes, so the second standard spin meets 5 gems.
        string output = HostRun.Run("wait 3\nclick MenuController/MenuBar/CasinoButton\nclick " + Casino + "JukeBoxButton\nclick PopupManager/JukeBox/DetectArea0\nwait 4\n"
            + "click PopupManager/DrawResultPopup/dismissButton\nclick PopupManager/JukeBox/DetectArea1\nwait 4\n"
            + "click PopupManager/DrawResultPopup/dismissButton\nclick PopupManager/JukeBox/DetectArea1\ntext PopupManager/SimplePopup\n"
            + "click PopupManager/SimplePopup/dismissButton\nclick PopupManager/JukeBox/CloseButton\nwait 1\n"
            + "click " + Casino + "JukeBoxButton\nclick PopupManager/JukeBox/CloseButton\n"
            + "click " + Casino + "PremiumJukeBoxButton\nclick PopupManager/JukeBox/DetectArea2\nwait 5\nquit\n",
            HostRun.ReturningPlayer("\"GAME_GEM\":15"));
        Assert.Contains("Open jukebox 0", output);
        Assert.Contains("Gem -10 from Spin, now 5", output);
        Assert.Contains("You do not have enough gems.", output);
        Assert.Contains("Execute Effect count:</color> 2", output);
        Assert.Contains("Open jukebox 1", output);
        Assert.Contains("failed to start premium spin", output);
        Assert.Equal(2, output.Split("call spin").Length - 1);
    }

    [Theory]
    [InlineData("C", 1f, 0.35f, 0.35f)]
    [InlineData("Bb major", 0.9f, 0.35f, 1f)]
    [InlineData("A#m", 0.63f, 0.245f, 0.7f)]
    [InlineData("A# minor", 0.63f, 0.245f, 0.7f)]
    [InlineData("O", 1f, 1f, 1f)]
    public void KeyColorFollowsTheRootAndDarkensMinor(string key, float r, float g, float b)
    {
        UnityEngine.Color color = PlanetStyleController.KeyColor(key);
        Assert.Equal(r, color.r, 3);
        Assert.Equal(g, color.g, 3);
        Assert.Equal(b, color.b, 3);
    }
}
