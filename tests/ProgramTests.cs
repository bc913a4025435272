using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

// Runs the built ZBtoXSI.exe under Mono, as its users do. The tests share port 11001 and
// XsiPath.dat, so they stay in this one class, which xunit runs one test at a time.
public class ProgramTests
{
    /// <summary>
    /// Climbs four folders from the test output folder to the repository root, which Exe, Dat and
    /// Stub build on.
    /// </summary>
    static readonly string Root = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));
    static readonly string Exe = Path.Combine(Root, "src/bin/Debug/net48/ZBtoXSI.exe");
    static readonly string Dat = Path.Combine(Root, "src/bin/Debug/net48/XsiPath.dat");
    static readonly string Stub = Path.Combine(Root, "stubs/XSI");

    static Process Start(string file, string args)
    {
        var info = new ProcessStartInfo(file, args) { RedirectStandardInput = true, RedirectStandardOutput = true };
        info.Environment["MONO_IOMAP"] = "all";
        var process = Process.Start(info);
        // Closing stdin at once means any input the program reads sees end of input instead of
        // blocking.
        process.StandardInput.Close();
        return process;
    }

    // Waits for the text that a process prints, killing it and the stand-in if they hang.
    static string Wait(Process process, Task<string> text)
    {
        // On timeout the kills close the output pipes, so text.Result returns instead of hanging.
        if (!text.Wait(20000))
        {
            process.Kill(true);
            foreach (var xsi in Process.GetProcessesByName("XSI"))
            {
                xsi.Kill();
            }
        }
        return text.Result;
    }

    static string Run()
    {
        using var program = Start("mono", Exe);
        return Wait(program, program.StandardOutput.ReadToEndAsync());
    }

    [Fact]
    public void SendsCommandToRunningXsi()
    {
        File.Delete(Dat);
        using var xsi = Start(Path.Combine(Stub, "bin/Debug/net10.0/XSI"), "");
        Assert.Equal("XSI listening", Wait(xsi, xsi.StandardOutput.ReadLineAsync()));
        Assert.Contains("XGoZImport Command sent to XSI!", Run());
        Assert.Equal("XSI received: XGoZImport", Wait(xsi, xsi.StandardOutput.ReadLineAsync()));
    }

    [Fact]
    public void StartsXsiFromXsiPathThenSendsCommand()
    {
        File.WriteAllText(Dat, Stub + "\nsecond line is not read\n");
        string output;
        try
        {
            output = Run();
        }
        finally
        {
            File.Delete(Dat);
        }
        Assert.Contains("XSI is not running!\nWaiting for XSI to Start...\nXSI Status: XSI started\n", output);
        Assert.Contains("XGoZImport Command sent to XSI!", output);
        Assert.Contains("XSI received: XGoZImport", output);
    }

    [Fact]
    public void ReportsMissingXsiPath()
    {
        File.Delete(Dat);
        Assert.Contains("XsiPath.dat Does not Exists!!!\nPress Any Key To Exit.\n", Run());
    }
}
