using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SHDocVw;
using WatchIECSharp;
using Xunit;

// One X display and one ban list serve all tests, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace WatchIE.Tests
{
  /// <summary>
  /// Runs WatchIE's Main on a thread of its own and plays steps on its message loop, one a timer
  /// tick, so a step also runs while a dialog is open. Each test starts with no bans and leaves the
  /// ones it found.
  /// </summary>
  public abstract class Scenario : IDisposable
  {
    /// <summary>Mono's forms stay bound to the thread that made the first window, so every run uses it.</summary>
    private static readonly BlockingCollection<Action> uiThread = StartUiThread();
    protected const string Popup = "http://ads.example.com/pop.html";
    private readonly string[] foundBans;
    private readonly HashSet<int> killed = new HashSet<int>();
    /// <summary>The arguments of each new WatchIE process the run started; each one is ended.</summary>
    protected readonly List<string> Started = new List<string>();

    protected Scenario()
    {
      foundBans = Bans();
      SetBans();
    }

    public void Dispose()
    {
      SetBans(foundBans);
    }

    protected static string[] Bans()
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\WatchIE"))
        return key.GetValueNames();
    }

    protected static void SetBans(params string[] hosts)
    {
      using (RegistryKey key = Registry.CurrentUser.CreateSubKey(@"Software\WatchIE"))
      {
        foreach (string host in key.GetValueNames()) key.DeleteValue(host);
        foreach (string host in hosts) key.SetValue(host, host);
      }
    }

    protected void Run(string[] args, params Action[] steps)
    {
      Exception failure = null;
      bool done = false;
      int ran = 0;
      var finished = new ManualResetEventSlim();
      uiThread.Add(() =>
      {
        // A timer a step: a step that opens a dialog blocks its own tick, not the later steps'.
        var timers = new List<System.Windows.Forms.Timer>();
        for (int i = 0; i <= steps.Length; i++)
        {
          Action step = i < steps.Length ? steps[i] : () => { throw new Exception("WatchIE did not end when its browser closed"); };
          var timer = new System.Windows.Forms.Timer { Interval = i < steps.Length ? 300 * (i + 1) : 300 * i + 3000 };
          timer.Tick += delegate
          {
            timer.Stop();
            try { step(); ran++; }
            catch (Exception e)
            {
              failure = failure ?? e;
              timers.ForEach(t => t.Stop());
              CloseAll();
            }
          };
          timers.Add(timer);
          timer.Start();
        }
        typeof(frmWatchIE).GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        timers.ForEach(t => t.Dispose());
        finished.Set();
      });
      var watcher = new Thread(() => { while (!done) { EndNewInstances(); Thread.Sleep(20); } });
      watcher.Start();
      bool ended = finished.Wait(60000);
      done = true;
      watcher.Join();
      EndNewInstances();
      if (failure != null) throw failure;
      Assert.True(ran == steps.Length, "WatchIE ended before step " + (ran + 1));
      Assert.True(ended, "WatchIE did not end");
    }

    private static BlockingCollection<Action> StartUiThread()
    {
      var work = new BlockingCollection<Action>();
      var thread = new Thread(() => { foreach (Action run in work.GetConsumingEnumerable()) run(); }) { IsBackground = true };
      thread.SetApartmentState(ApartmentState.STA);
      thread.Start();
      return work;
    }

    private static void CloseAll()
    {
      foreach (Form form in Application.OpenForms.Cast<Form>().Reverse().ToList()) form.Close();
      Application.Exit();
    }

    /// <summary>
    /// Ends each process started as "this program again", as WatchIE starts one for an allowed
    /// pop-up, and keeps its argument.
    /// </summary>
    [MethodImpl(MethodImplOptions.Synchronized)]
    private void EndNewInstances()
    {
      int self = Process.GetCurrentProcess().Id;
      foreach (string dir in Directory.GetDirectories("/proc"))
      {
        int pid;
        if (!int.TryParse(Path.GetFileName(dir), out pid)) continue;
        string stat;
        string[] cmd;
        try
        {
          stat = File.ReadAllText(dir + "/stat");
          cmd = File.ReadAllText(dir + "/cmdline").Split('\0');
        }
        catch (IOException) { continue; }
        // Only this test process's own children: "pid (name) state ppid ...".
        bool child = stat.Substring(stat.LastIndexOf(')') + 2).Split(' ')[1] == self.ToString();
        int at = Array.IndexOf(cmd, Application.ExecutablePath);
        if (!child || at < 0 || at + 1 >= cmd.Length || !killed.Add(pid)) continue;
        try { Process.GetProcessById(pid).Kill(); } catch (Exception) { }
        Started.Add(cmd[at + 1]);
      }
    }

    protected static InternetExplorerClass Browser()
    {
      return Application.OpenForms.OfType<InternetExplorerClass>().First();
    }

    protected static T Open<T>() where T : Form
    {
      T form = Application.OpenForms.OfType<T>().LastOrDefault();
      Assert.True(form != null, typeof(T).Name + " is not open");
      return form;
    }

    protected static T Find<T>(Form form, string name) where T : Control
    {
      return (T) form.Controls.Find(name, true)[0];
    }

    /// <summary>A click of the mouse, as a person gives it, through the X server.</summary>
    protected static void Click(Form form, string name)
    {
      Click(Find<Control>(form, name), 0);
    }

    protected static void Click(Control control, int y)
    {
      System.Drawing.Point at = control.PointToScreen(new System.Drawing.Point(control.Width / 2, y > 0 ? y : control.Height / 2));
      Process.Start("xdotool", "mousemove " + at.X + " " + at.Y + " click 1").WaitForExit();
    }
  }
}
