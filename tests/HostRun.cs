using System;
using System.Diagnostics;
using System.IO;

// Each job test starts the game as its own process; one at a time, so that they do not slow each other.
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
