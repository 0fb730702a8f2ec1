using Xunit;

public class StartTests
{
    [Fact]
    public void StartLoadsTheGameAndANewSaveStartsTheTutorial()
    {
        string output = HostRun.Run("wait 2\nls\nquit\n");
        Assert.Contains("MaxMinerLevel:", output);
        Assert.Contains("Task Number:", output);
        Assert.Contains("Queues all completed", output);
        Assert.Contains("GameController [GameController]", output);
        Assert.DoesNotContain("Exception", output);
    }
}
