// Controller: a stand-in for the temperature controller device that EPMon talks to (protocol as
// read in src/Temp.cs). It opens a pseudo-terminal, links the slave end as /dev/ttyUSB0 (or
// --link PATH) and answers every request from its own small state. Run it under Mono; EPMon needs
// LD_PRELOAD=stubs/libstubs.so to open the pty at 31250 baud.
//
//   mono Controller.exe [--link PATH] [--model NAME] [--verbose]
//   stdin: "alarm NAME" / "clear NAME" (NAME from AlarmState: F_7 F_0 A_4 F_1 A_14 F_12 A_5 A_0 A_1),
//          "noise" (the next reply comes after a stray byte), "quit". End of stdin does not stop it;
//          "quit" or SIGINT/SIGTERM/SIGHUP do (link removed).
//
// Model (deterministic, stepped every 0.1 s): running (MD 1), PV moves toward SV by (SV-PV)/20 per
// second, at most 0.5 C/s. Stopped, PV follows the manual outputs (SR/PL/PM):
//   dPV/dt = flow * (0.3 * h - cool) - (PV - 25) / 600
// h follows the heater with a 5 s dead time and a 15 s lag; cool = 0.2 (strong) or 0.1 (weak)
// while the compressor is on; flow = 1 with the pump on, 0.5 off. MV = 50 + 10 * (SV - PV), clamped
// to 0..100, while running, 0 when stopped. ST's cooler character is '1' while the compressor is
// on (stopped) or PV > SV (running). Parameters: 4 characters per address, "0000" until written,
// except B0 "-400" and B2 "0999" (the SV limits x10 that MainForm reads).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Mono.Unix;
using Mono.Unix.Native;

static class Program
{
    const byte STX = 2, ETX = 3, ACK = 6, NAK = 21;
    const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1, ENOENT = 2;
    const double Dt = 0.1, Ambient = 25;

    [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
    [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
    [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
    [DllImport("libc")] static extern IntPtr ptsname(int fd);
    [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
    [DllImport("libc")] static extern int close(int fd);
    [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
    [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
    [DllImport("libc", SetLastError = true)] static extern int poll(ref PollFd fds, uint nfds, int timeout);
    [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
    [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
    [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int actions, byte[] termios);
    [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
    [DllImport("libc", SetLastError = true)] static extern int unlink(string path);
    [DllImport("libc", SetLastError = true)] static extern IntPtr readlink(string path, byte[] buf, IntPtr size);

    struct PollFd { public int fd; public short events, revents; }

    // ST bytes 5..10 as Temp.ScanState decodes them: byte 5 packs F_7/F_0 (1) and A_4 (2); the
    // others are '1' or '0'. F_7 (NCB) and F_0 (LTI) share a slot, as do A_14 (NCB) and F_12 (LTI).
    static readonly Dictionary<string, (int slot, int bit)> Alarms = new Dictionary<string, (int, int)> {
        ["F_7"] = (0, 1), ["F_0"] = (0, 1), ["A_4"] = (0, 2), ["F_1"] = (1, 1),
        ["A_14"] = (2, 1), ["F_12"] = (2, 1), ["A_5"] = (3, 1), ["A_0"] = (4, 1), ["A_1"] = (5, 1) };

    static readonly object Gate = new object();
    static readonly int[] alarmBits = new int[6];
    static readonly Dictionary<string, string> parameters = new Dictionary<string, string> { ["B0"] = "-400", ["B2"] = "0999" };
    static readonly Queue<bool> heaterLine = new Queue<bool>(Enumerable.Repeat(false, 50)); // 5 s dead time
    static readonly Stopwatch clock = Stopwatch.StartNew();
    static double pv = Ambient, sv = Ambient, h, simTime;
    static bool running, heater, comp, pump;
    static char strength = '0';  // PL: '0' strong, '1' weak (also the MV valve character)
    static string model = "NCB-100";
    static bool verbose;
    static volatile bool quit, noise;

    static int Main(string[] args)
    {
        string link = "/dev/ttyUSB0";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--link" && i + 1 < args.Length) link = args[++i];
            else if (args[i] == "--model" && i + 1 < args.Length) model = args[++i];
            else if (args[i] == "--verbose") verbose = true;
            else return Fail("usage: Controller.exe [--link PATH] [--model NAME] [--verbose]");
        }
        // Temp takes the first 3 characters as the model type and the reply must end by index 14.
        if (model.Length < 3 || model.Length > 10 || model.Any(c => c <= ' ' || c > '~'))
            return Fail("--model: 3 to 10 printable ASCII characters");

        // Mono runs no exit handler on SIGTERM: catch the signals (before the link exists) to remove it.
        var signals = new[] { Signum.SIGINT, Signum.SIGTERM, Signum.SIGHUP }.Select(n => new UnixSignal(n)).ToArray();
        int master = posix_openpt(O_RDWR | O_NOCTTY);
        if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) return Fail("cannot open a pseudo-terminal");
        string slave = Marshal.PtrToStringAnsi(ptsname(master));
        var tio = new byte[256];  // struct termios, opaque here
        if (tcgetattr(master, tio) == 0) { cfmakeraw(tio); tcsetattr(master, 0, tio); }
        // Held open so that the master never sees EIO/hangup while EPMon closes and reopens the port.
        int keep = open(slave, O_RDWR | O_NOCTTY);

        if (LinkTarget(link) != null) unlink(link);
        else if (Marshal.GetLastWin32Error() != ENOENT) return Fail(link + " exists and is not a symbolic link");
        if (symlink(slave, link) != 0) return Fail("cannot create " + link + " (errno " + Marshal.GetLastWin32Error() + ")");
        Console.WriteLine(link);
        if (verbose) Console.Error.WriteLine(link + " -> " + slave + ", model " + model);

        new Thread(ReadCommands) { IsBackground = true }.Start();

        var pfd = new PollFd { fd = master, events = POLLIN };
        var buf = new byte[256];
        var frame = new List<byte>();
        bool wantBcc = false;
        while (!quit && !signals.Any(s => s.IsSet))
        {
            pfd.revents = 0;
            if (poll(ref pfd, 1, 200) <= 0) continue;
            long n = (pfd.revents & POLLIN) != 0 ? (long)read(master, buf, (IntPtr)buf.Length) : 0;
            if (n <= 0) { Thread.Sleep(100); continue; }
            for (int i = 0; i < n; i++)
            {
                byte b = buf[i];
                if (wantBcc)
                {
                    frame.Add(b);
                    wantBcc = false;
                    byte[] reply = Answer(frame);
                    if (noise) { noise = false; write(master, new byte[] { 0x7F }, (IntPtr)1); }
                    write(master, reply, (IntPtr)reply.Length);
                    frame.Clear();
                }
                else if (b == STX) { frame.Clear(); frame.Add(b); }   // a new STX restarts the frame
                else if (frame.Count > 0)
                {
                    frame.Add(b);
                    if (b == ETX) wantBcc = true;                    // requests always carry a BCC byte
                    else if (frame.Count > 32) frame.Clear();
                }
            }
        }
        if (LinkTarget(link) == slave) unlink(link);
        close(keep);
        close(master);
        return 0;
    }

    static int Fail(string message) { Console.Error.WriteLine("Controller: " + message); return 2; }

    static string LinkTarget(string path)
    {
        var b = new byte[4096];
        long n = (long)readlink(path, b, (IntPtr)b.Length);
        return n < 0 ? null : Encoding.UTF8.GetString(b, 0, (int)n);
    }

    static void ReadCommands()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            string[] w = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 1 && w[0] == "quit") { quit = true; return; }
            if (w.Length == 1 && w[0] == "noise") { noise = true; continue; }
            if (w.Length == 2 && (w[0] == "alarm" || w[0] == "clear") && Alarms.TryGetValue(w[1], out var a))
                lock (Gate) alarmBits[a.slot] = w[0] == "alarm" ? alarmBits[a.slot] | a.bit : alarmBits[a.slot] & ~a.bit;
            else if (w.Length > 0)
                Console.Error.WriteLine("commands: alarm NAME | clear NAME | noise | quit   (NAME: " + string.Join(" ", Alarms.Keys) + ")");
        }
    }

    // Steps the model up to the present time.
    static void Advance()
    {
        double now = clock.Elapsed.TotalSeconds;
        for (; simTime + Dt <= now; simTime += Dt)
        {
            bool heat = heaterLine.Dequeue();
            heaterLine.Enqueue(heater && !running);
            h += ((heat ? 1 : 0) - h) * Dt / 15;
            if (running)
                pv += Math.Max(-0.5 * Dt, Math.Min(0.5 * Dt, (sv - pv) * Dt / 20));
            else
            {
                double cool = comp ? (strength == '0' ? 0.2 : 0.1) : 0;
                pv += Dt * ((pump ? 1 : 0.5) * (0.3 * h - cool) - (pv - Ambient) / 600);
            }
        }
    }

    static string Temperature(double v) =>   // 8 characters, as Temp formats an SV
        v.ToString(v < 0 ? "00000.0" : "000000.0", CultureInfo.InvariantCulture);

    static byte[] Answer(List<byte> f)
    {
        int etx = f.Count - 2;
        byte x = 0;
        for (int i = 0; i <= etx; i++) x ^= f[i];
        byte c1 = etx > 2 ? f[1] : (byte)'?', c2 = etx > 2 ? f[2] : (byte)'?';
        string data = Encoding.ASCII.GetString(f.ToArray(), 3, Math.Max(0, etx - 3));
        string reply, error = null;
        if (f[etx + 1] != x && f[etx + 1] != Bump(x)) error = "000";   // BCC from Temp (bumped) or ConnectionForm (raw)
        else if (etx < 3) error = "001";
        lock (Gate)
        {
            Advance();
            string cmd = ((char)c1).ToString() + (char)c2;
            char flag = data.Length > 0 ? data[data.Length - 1] : ' ';
            double mv = running ? Math.Max(0, Math.Min(100, 50 + 10 * (sv - pv))) : 0;
            bool cooling = running ? pv > sv : comp;
            if (error != null) reply = null;
            else if (etx == 9 && (data[1] == 'R' || data[1] == 'W'))   // parameter: A1 A2 '1'|'2' R|W d0..d3
            {
                if (!cmd.All(Uri.IsHexDigit) || cmd.Any(char.IsLower)) error = "010";
                else if (data[1] == 'W') parameters[cmd] = data.Substring(2, 4);
                reply = parameters.TryGetValue(cmd, out string p) ? p : "0000";
            }
            else if (etx != 11) { reply = null; error = "001"; }
            else switch (cmd)
            {
                case "PV": reply = Temperature(pv); break;
                case "SG": reply = Temperature(sv); break;
                case "SV":
                    if (double.TryParse(data.Replace(',', '.'), NumberStyles.Float, CultureInfo.InvariantCulture, out double v)) sv = Math.Round(v, 1);
                    else error = "001";
                    reply = Temperature(sv);
                    break;
                case "MV": reply = strength + mv.ToString("00000.0", CultureInfo.InvariantCulture); break;
                case "ML": reply = model; break;
                case "ST":
                    reply = (cooling ? "1" : "0") + string.Concat(alarmBits.Select(b => (char)('0' + b))) + (running ? "1" : "0");
                    break;
                case "MD":
                    if (flag == '0' || flag == '1') running = flag == '1'; else error = "001";
                    reply = running ? "1" : "0";
                    break;
                case "SR":
                    if (flag >= '0' && flag <= '3') { heater = ((flag - '0') & 1) != 0; comp = ((flag - '0') & 2) != 0; } else error = "001";
                    reply = ((char)('0' + (heater ? 1 : 0) + (comp ? 2 : 0))).ToString();
                    break;
                case "PL":
                    if (flag == '0' || flag == '1') strength = flag; else error = "001";
                    reply = strength.ToString();
                    break;
                case "PM":
                    if (flag == '0' || flag == '1') pump = flag == '1'; else error = "001";
                    reply = pump ? "1" : "0";
                    break;
                default: reply = null; error = "010"; break;
            }
        }
        if (verbose)
            Console.Error.WriteLine("{0:0.0}s {1}{2} {3} -> {4} {5}", simTime, (char)c1, (char)c2, data, error == null ? "ACK" : "NAK", error ?? reply);
        return Frame(c1, c2, error == null ? ACK : NAK, error ?? reply);
    }

    static byte Bump(byte x) => (byte)(x == 0x11 || x == 0x13 ? x + 1 : x);

    // STX c1 c2 ACK|NAK data ETX BCC. The BCC (XOR of STX..ETX) is left out when it would be
    // 0x11 or 0x13: Temp.Recieve then reads no BCC byte and puts 0x12/0x14 in its place.
    static byte[] Frame(byte c1, byte c2, byte code, string data)
    {
        var r = new List<byte> { STX, c1, c2, code };
        r.AddRange(Encoding.ASCII.GetBytes(data));
        r.Add(ETX);
        byte x = 0;
        foreach (byte b in r) x ^= b;
        if (x != 0x11 && x != 0x13) r.Add(x);
        return r.ToArray();
    }
}
