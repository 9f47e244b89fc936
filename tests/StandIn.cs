using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using EPMon;

/// <summary>
/// Test helpers: the controller stand-in (stubs/Controller) on a port of its own, a port with
/// nothing behind it, and a message loop for the program's timers.
/// </summary>
public sealed class StandIn : IDisposable
{
    public const string Port = "/dev/ttyUSB9";
    Process process;

    public StandIn(string model = "NCB-100")
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!Directory.Exists(Path.Combine(dir, "stubs")))
        {
            dir = Path.GetDirectoryName(dir.TrimEnd('/'));
        }
        var info = new ProcessStartInfo("mono", dir + "/stubs/Controller/bin/Debug/net48/Controller.exe --link " + Port + " --model " + model)
        {
            UseShellExecute = false,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        process = Process.Start(info);
        process.StandardOutput.ReadLine();   // printed once the port exists
        BulletinBoard.PortName = Port;
    }

    /// <summary>A line on the stand-in's input: "alarm A_0", "clear A_0" or "quit".</summary>
    public void Send(string line)
    {
        process.StandardInput.WriteLine(line);
        process.StandardInput.Flush();
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            try
            {
                Send("quit");
            }
            catch (IOException)
            {
                // A "quit" sent by the test itself is ending it already.
            }
            process.WaitForExit(5000);
        }
    }

    [DllImport("libc")] static extern int posix_openpt(int flags);
    [DllImport("libc")] static extern int grantpt(int fd);
    [DllImport("libc")] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc")] static extern int symlink(string target, string link);

    /// <summary>A serial port on which no device answers (a pseudo-terminal nobody reads).</summary>
    public static string SilentPort()
    {
        const string link = "/dev/ttyUSB8";
        int master = posix_openpt(2);
        grantpt(master);
        unlockpt(master);
        File.Delete(link);
        symlink(Marshal.PtrToStringAnsi(ptsname(master)), link);
        return link;
    }

    /// <summary>Runs this thread's message loop until the condition holds or the time is up.</summary>
    public static bool PumpUntil(Func<bool> condition, int milliseconds = 10000)
    {
        var watch = Stopwatch.StartNew();
        while (!condition())
        {
            if (watch.ElapsedMilliseconds > milliseconds)
            {
                return false;
            }
            Application.DoEvents();
            Thread.Sleep(20);
        }
        return true;
    }
}

/// <summary>Answers each message box the program shows on this thread, counting them.</summary>
public sealed class MessageBoxes : IDisposable
{
    public int Count;
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };

    public MessageBoxes()
    {
        timer.Tick += (sender, e) =>
        {
            foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.Modal).ToList())
            {
                box.Close();
                Count++;
            }
        };
        timer.Start();
    }

    public void Dispose()
    {
        timer.Dispose();
    }
}
