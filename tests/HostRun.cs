using System;
using System.Diagnostics;
using System.IO;

// Each test starts the game as its own process; one at a time, so that they do not slow each other.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the built host (the game's start) as its own process with a save folder of its own and a
/// command script on standard input, and returns what it printed.
/// </summary>
public static class HostRun
{
    public static string NewDataDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A new save folder of a player past the tutorial, with the given prefs added.</summary>
    public static string ReturningPlayer(string ints = "", string strings = "")
    {
        string dir = NewDataDir();
        File.WriteAllText(Path.Combine(dir, "prefs.json"),
            "{\"ints\":{\"GAME_TUTORIAL\":0,\"GAME_TUTORIAL_STARTED\":1,\"HAVE_DONE_PATTERN_TUTORIAL\":1" + (ints.Length > 0 ? "," + ints : "")
            + "},\"strings\":{\"PLANET_NAME\":\"Groovy\"" + (strings.Length > 0 ? "," + strings : "") + "}}");
        return dir;
    }

    public static string Repeat(string lines, int count)
    {
        System.Text.StringBuilder script = new System.Text.StringBuilder();
        for (int i = 0; i < count; i++)
            script.Append(lines);
        return script.ToString();
    }

    public static string Run(string script, string dataDir = null)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + HostDll() + "\"");
        start.RedirectStandardInput = true;
        start.RedirectStandardOutput = true;
        start.RedirectStandardError = true;
        start.Environment["GAME_DATA_DIR"] = dataDir ?? NewDataDir();
        using (Process process = Process.Start(start))
        {
            System.Threading.Tasks.Task<string> output = process.StandardOutput.ReadToEndAsync();
            System.Threading.Tasks.Task<string> error = process.StandardError.ReadToEndAsync();
            process.StandardInput.Write(script.Replace("\r", ""));
            process.StandardInput.Close();
            if (!process.WaitForExit(300000))
                process.Kill();
            return output.Result + error.Result;
        }
    }

    static string HostDll()
    {
        string dir = AppContext.BaseDirectory;
        string config = new DirectoryInfo(dir).Parent.Name;
        while (!File.Exists(Path.Combine(dir, "host", "Host.csproj")))
            dir = Path.GetDirectoryName(dir.TrimEnd(Path.DirectorySeparatorChar));
        return Path.Combine(dir, "host", "bin", config, "net10.0", "Host.dll");
    }
}
