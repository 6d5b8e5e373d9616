/*
 * Runs LMTAOCLI.exe as a child process and checks its help text, its exit codes on bad input, the
 * TEST line count, and the AOTYPELIBS listing and deletion. For AOTYPELIBS the test builds a
 * registry in a temporary folder named by MONO_REGISTRY_PATH, set both for itself and for the
 * child. It registers one type library with an interface and a class that point to it, plus a
 * class that points elsewhere. The deletion checks then branch on whether the test runs as
 * administrator.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using Xunit;

namespace LMTAOCLI.Tests
{
    /// <summary>
    /// Runs LMTAOCLI.exe as a user does (a child process; under Mono the managed exe runs in mono).
    /// </summary>
    public class LMTAOCLITests
    {
        /// <summary>
        /// The exe is expected in the base directory, next to the test assembly.
        /// </summary>
        static readonly string Exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LMTAOCLI.exe");

        /// <summary>
        /// Returns the exit code and stdout followed by stderr; registryPath, when given, sets
        /// MONO_REGISTRY_PATH for the child only.
        /// </summary>
        static (int rc, string output) Run(string args, string registryPath = null)
        {
            var psi = new ProcessStartInfo(Exe, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            if (registryPath != null)
                psi.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryPath;
            using (var p = Process.Start(psi))
            {
                // stderr is read asynchronously while stdout is read to the end, so a child that
                // fills one pipe can't stall while the other is being drained.
                var stderr = p.StandardError.ReadToEndAsync();
                string stdout = p.StandardOutput.ReadToEnd();
                // The 60 s limit turns a hanging child into a failed assert.
                Assert.True(p.WaitForExit(60000), "LMTAOCLI did not end");
                return (p.ExitCode, stdout + stderr.Result);
            }
        }

        static string TempDir()
        {
            var dir = Path.Combine(Path.GetTempPath(), "LMTAOCLI.Tests." + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void Help_ListsCommandsWithOptions_UnknownCommandFails()
        {
            foreach (var args in new[] { "", "-h", "--help" })
            {
                var (rc, output) = Run(args);
                // Help exits non-zero even when it is asked for.
                Assert.NotEqual(0, rc);
                Assert.Contains("AOTYPELIBS", output);
                Assert.Contains("--delete", output);
                Assert.Contains("--aoversion", output);
                Assert.Contains("TEST", output);
                Assert.Contains("--file", output);
                Assert.Contains("--text", output);
            }

            var (rc2, output2) = Run("NOSUCHCOMMAND");
            Assert.NotEqual(0, rc2);
            Assert.Contains("Unknown command", output2);
            // No count= line shows that no TEST work ran.
            Assert.DoesNotContain("count=", output2);

            var (rc3, output3) = Run("TEST --nosuchoption");
            Assert.NotEqual(0, rc3);
            // An unknown option stops TEST before it counts anything.
            Assert.DoesNotContain("count=", output3);
        }

        [Fact]
        public void Test_CountsMatchingLines_CommandNameIsCaseInsensitive()
        {
            var file = Path.Combine(TempDir(), "lines.txt");
            File.WriteAllLines(file, new[] { "alpha lamp", "beta", "lamp gamma", "delta", "LAMP" });

            // The lowercase name test still selects TEST; only the two lines with lowercase lamp
            // count, so LAMP is not matched.
            var (rc, output) = Run($"test --file=\"{file}\" --text=lamp");

            Assert.Equal(0, rc);
            Assert.Matches(@"count=2, elapsed time:\d+ms", output);
        }

        const string TypeLib = "{361188E4-99EB-4E43-A72F-C89451E756DD}";   // SYREREX's assembly guid
        const string Iid = "{F01C62B4-AE0F-4BBF-BCC2-DFEF5DAB34DF}";
        const string Clsid = "{8BA807B8-7482-4EEB-A818-5A11D665DAB1}";
        /// <summary>
        /// A class bound to another type library; it must stay out of the listing and survive the
        /// deletion.
        /// </summary>
        const string OtherClsid = "{00000000-1111-2222-3333-444444444444}";

        [Fact]
        public void AOTypeLibs_ListsAndDeletesTheRegisteredTypeLib()
        {
            var registry = TempDir();
            // Set in this process as well, so the keys written below and the child's reads use the
            // same folder.
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", registry);
            using (var key = Registry.ClassesRoot.CreateSubKey($@"TypeLib\{TypeLib}\1.2\0\win32"))
                key.SetValue(null, @"C:\SYREREX\SYREREX.tlb");
            using (var key = Registry.ClassesRoot.CreateSubKey($@"Interface\{Iid}\TypeLib"))
                key.SetValue(null, TypeLib);
            using (var key = Registry.ClassesRoot.CreateSubKey($@"CLSID\{Clsid}\TypeLib"))
                key.SetValue(null, TypeLib);
            using (var key = Registry.ClassesRoot.CreateSubKey($@"CLSID\{OtherClsid}\TypeLib"))
                key.SetValue(null, "{99999999-9999-9999-9999-999999999999}");

            var (rc, output) = Run("AOTYPELIBS --aoversion=1.2", registry);
            Assert.Equal(0, rc);
            // found 1: only the library with version 1.2 is listed, with its path and the
            // interface and class that point to it.
            Assert.Contains("found 1", output);
            Assert.Contains(@"C:\SYREREX\SYREREX.tlb", output);
            Assert.Contains(Iid, output, StringComparison.OrdinalIgnoreCase);
            Assert.Contains(Clsid, output, StringComparison.OrdinalIgnoreCase);
            Assert.DoesNotContain(OtherClsid, output, StringComparison.OrdinalIgnoreCase);

            (rc, output) = Run("AOTYPELIBS --delete", registry);
            Assert.Equal(0, rc);
            // Without administrator rights the child refuses the deletion, and the test ends after
            // checking that message.
            bool admin = new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator);
            if (!admin)
            {
                Assert.Contains("delete not allowed", output);
                return;
            }
            Assert.Contains("deleted", output);
            Assert.Contains("- done", output);
            (rc, output) = Run("AOTYPELIBS", registry);
            // A third run lists nothing; the deleted class key is gone and the other class
            // remains.
            Assert.Contains("found 0", output);
            Assert.Null(Registry.ClassesRoot.OpenSubKey($@"CLSID\{Clsid}"));
            Assert.NotNull(Registry.ClassesRoot.OpenSubKey($@"CLSID\{OtherClsid}"));
        }
    }
}
