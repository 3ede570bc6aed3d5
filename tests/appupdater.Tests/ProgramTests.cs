using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using appupdater.utility;
using Xunit;

namespace appupdater.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Runs the built updater as its users do and returns its exit code. Given a folder holding
        /// a copy of the build, runs that copy, and its downloads and log stay in the folder.
        /// </summary>
        internal static int RunUpdater(string arguments, int timeoutMs = 60000, UpdateServerFixture server = null, string folder = null)
        {
            using (Process process = StartUpdater(arguments, server, folder))
            {
                if (!process.WaitForExit(timeoutMs))
                {
                    process.Kill();
                    return int.MinValue;
                }
                return process.ExitCode;
            }
        }

        internal static Process StartUpdater(string arguments, UpdateServerFixture server = null, string folder = null)
        {
            string exe = Path.Combine(folder ?? System.AppDomain.CurrentDomain.BaseDirectory, "appupdater.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                WorkingDirectory = Path.GetDirectoryName(exe)
            };
            if (null != server)
            {
                // Registry, installs and downloads of this run stay in the fixture's folder.
                start.EnvironmentVariables["MONO_REGISTRY_PATH"] = Path.Combine(server.Root, "registry");
                start.EnvironmentVariables["APPUPDATER_SAMPLE_HOME"] = Path.Combine(server.Root, "home");
                start.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(folder ?? server.Root, "config");
            }
            if (null != folder)
                start.EnvironmentVariables["TMPDIR"] = folder;     // the log goes to <TMPDIR>/appupdater/logs
            return Process.Start(start);
        }

        /// <summary>
        /// Runs code that makes Windows Forms controls in an application domain of its own and
        /// returns what it stored as "result": under Mono the first control of a domain ties the
        /// domain's shared synchronization context to its thread, which in the tests' domain must
        /// be the download test's UI thread.
        /// </summary>
        internal static object RunInOwnDomain(System.CrossAppDomainDelegate code)
        {
            System.AppDomain domain = System.AppDomain.CreateDomain("forms", null, System.AppDomain.CurrentDomain.SetupInformation);
            domain.DoCallBack(code);
            return domain.GetData("result");
        }

        [Fact]
        public void UnknownOrIncompleteOptionEndsTheRunWithInvalidCommandType()
        {
            Assert.Equal(-13, (sbyte)RunUpdater("-bogus"));
            Assert.Equal(-13, (sbyte)RunUpdater("-c"));
        }

        [Fact]
        public void IncompatibleOptionsEndTheRunWithIncompatibleCommands()
        {
            Assert.Equal(-14, (sbyte)RunUpdater("-c a -d b"));
        }

        [Fact]
        public void LanguageTableWithABlankLineAndAnEntryWithoutACommentGivesItsLanguage()
        {
            string table = Path.GetTempFileName();
            string saved = Properties.Settings.Default.LangIDFileName;
            CultureInfo culture = Thread.CurrentThread.CurrentUICulture;
            try
            {
                File.WriteAllText(table, "0x0409=en # English (United States)\n\n0x0407=de\n");
                Properties.Settings.Default.LangIDFileName = table;
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("de-DE");
                Assert.Equal("de", MapLanguages.FindLanguage(false));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
                Properties.Settings.Default.LangIDFileName = saved;
                File.Delete(table);
            }
        }
    }
}
