using System;
using System.Diagnostics;
using System.IO;

namespace Suite.Tests
{
    /// <summary>Runs a program of the suite from its start, as its README command does.</summary>
    public static class Programs
    {
        public static string Bin
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>A new empty folder for a test's files.</summary>
        public static string NewFolder()
        {
            string sDir = Path.Combine(Path.GetTempPath(), "suite-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(sDir);
            return sDir;
        }

        /// <summary>Runs the exe under Mono in the folder given; gives its exit code and what it printed.</summary>
        public static int Run(string sExe, string sWorkDir, out string sOutput, params string[] args)
        {
            ProcessStartInfo psi = new ProcessStartInfo("mono");
            psi.Arguments = "\"" + Path.Combine(Bin, sExe) + "\"";
            foreach (string a in args)
                psi.Arguments += " \"" + a + "\"";
            psi.WorkingDirectory = sWorkDir;
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process p = Process.Start(psi))
            {
                string sErr = null;
                p.ErrorDataReceived += (s, e) => { if (e.Data != null) sErr += e.Data + "\n"; };
                p.BeginErrorReadLine();
                sOutput = p.StandardOutput.ReadToEnd();
                if (!p.WaitForExit(120000))
                {
                    p.Kill();
                    throw new TimeoutException(sExe + " did not end");
                }
                p.WaitForExit();
                sOutput += sErr;
                return p.ExitCode;
            }
        }
    }
}
