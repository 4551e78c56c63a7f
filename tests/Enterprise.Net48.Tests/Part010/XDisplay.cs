using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Enterprise.Net48.Tests.Part010
{
    /// <summary>
    /// WinForms under Mono needs an X display, also to measure text. When DISPLAY is not set,
    /// this starts Xvfb on a free display for the test run and stops it when the run ends.
    /// </summary>
    static class XDisplay
    {
        static readonly object gate = new object();

        public static void Ensure()
        {
            lock (gate)
            {
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("DISPLAY")))
                {
                    return;
                }
                int n = 90;
                while (File.Exists("/tmp/.X" + n + "-lock") || File.Exists("/tmp/.X11-unix/X" + n))
                {
                    n++;
                }
                Process xvfb = Process.Start(new ProcessStartInfo("Xvfb", ":" + n + " -screen 0 1024x768x24 -nolisten tcp")
                {
                    UseShellExecute = false,
                    RedirectStandardError = true
                });
                xvfb.ErrorDataReceived += (s, e) => { };
                xvfb.BeginErrorReadLine();
                AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { xvfb.Kill(); } catch (Exception) { } };
                AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { xvfb.Kill(); } catch (Exception) { } };
                for (int i = 0; i < 100 && !File.Exists("/tmp/.X11-unix/X" + n); i++)
                {
                    Thread.Sleep(100);
                }
                Environment.SetEnvironmentVariable("DISPLAY", ":" + n);
            }
        }
    }
}
