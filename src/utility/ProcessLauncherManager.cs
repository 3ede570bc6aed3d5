using System;
using System.Windows.Forms;
using System.IO;
using System.Diagnostics;
using appupdater.Properties;
using appupdater.controllers;
using appupdatercore.utility;

namespace appupdater.utility
{
    /// <summary>
    /// Runs installers and uses cmd.exe to join chunk files and archive download folders.
    /// </summary>
    class ProcessLauncherManager
    {
        /// <summary>
        /// Launch an executable
        /// </summary>
        /// <param name="exePath">full path of executable to launch</param>
        /// <param name="bWaitForExit">should this launcher wait for the process to terminate</param>
        /// <param name="sleepInMilliSeconds">number of millisec to kill time when waiting for the program to exit</param>
        /// <param name="buildID">build id written to the log</param>
        public static bool LaunchProcess(string exePath, bool bWaitForExit, int sleepInMilliSeconds, string buildID)
        {
            // A failure to start or wait, or a non-zero exit code of a waited installer, counts as
            // failure.
            bool bSuccessfulInstall = true;    
            if (string.IsNullOrEmpty(exePath))
            {
                return false;
            }

            // Uses the default shell launch; the main form hides itself for the install
            // (SetViewState(InstallingUpdates)) and shows again in the next state.
            ProcessStartInfo startInfo = new ProcessStartInfo(exePath);
            Process proc = new Process();
            proc.StartInfo = startInfo;
            proc.EnableRaisingEvents = true;

            try
            {
                Logger.Instance.Info("Installing: " + exePath + ", bid = " + buildID);
                proc.Start();
                if (bWaitForExit)
                {
                    proc.WaitForExit();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("The installer has thrown an exeception: " + ex.Message + ex.StackTrace);
                bSuccessfulInstall = false;
            }
            try
            {
                // ExitCode throws if the process was not waited for or never started, so this is
                // wrapped in its own try.
                Logger.Instance.Error("Launching the installer has returned the error code: "
                    + proc.ExitCode.ToString());
                if (bWaitForExit && 0 != proc.ExitCode)
                    bSuccessfulInstall = false;
            }
            catch (Exception)
            {
                //this is the real error of when the executable has launched more or less (Ie from java) but doesnt return a value
            }
            proc.Close();

            if (sleepInMilliSeconds > 0)
            {
                System.Threading.Thread.Sleep(sleepInMilliSeconds);
            }
            //delete install folder
            if (bSuccessfulInstall && bWaitForExit)
            {
                // On success the whole folder containing the installer is deleted recursively, not
                // just the exe; an installer not waited for may still run from it, so it stays.
                DeleteFiles(exePath);
            }

            return bSuccessfulInstall;
        }

        private static void DeleteFiles(string exePath)
        {
            FileInfo fi = new FileInfo(exePath);
            System.IO.Directory.Delete(fi.DirectoryName, true);
            Logger.Instance.Info("Delete install folder: " + fi.DirectoryName);
        }

        /// <summary>
        /// opens a command prompt to combine the files using the windows commandline utility.
        /// </summary>
        /// <param name="fileName">file name of combined file</param>
        /// <param name="path">path pointing to the chunk files.</param>
        /// <returns></returns>
        public static string CombineFiles(string fileName, string path)
        {
            // The old combined file is removed first because the wildcard below would otherwise
            // include it as an input.
            File.Delete(path + fileName);
            string outputFile = fileName;
            // Example: "setup.zip" matches chunks such as setup.zip001 and setup.zip002, which
            // copy /B joins in the order cmd lists them.
            string inputFile = fileName + "*";
            string execute = "cmd.exe";
            
            Logger.Instance.Info("Combining chunks: " + inputFile + " to " + outputFile);

            ProcessStartInfo startInfo = new ProcessStartInfo(execute);
            startInfo.Arguments = "/C copy /B \"" + inputFile + "\" \"" + outputFile + "\"";
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            // Relative names are resolved against path, so path must end with a separator.
            startInfo.WorkingDirectory = path.Replace('\\', Path.DirectorySeparatorChar);
            Process proc = new Process();
            proc.StartInfo = startInfo;
            proc.EnableRaisingEvents = true;


            try
            {
                proc.Start();
                proc.WaitForExit();
                proc.Close();
            }
            catch (Exception ex)
            {
                Logger.Instance.Error("Combine File Error: " + ex.Message + ex.StackTrace);
                return ("");
            }

            // The combined path is returned even if copy failed; an empty string is returned only
            // when cmd.exe could not start.
            return (path + outputFile);
        }

        /// <summary>
        /// Archives the data files in an easly understandable way to a folder immediately
        /// </summary>
        /// <param name="saveFileName">name of the file to archive</param>
        internal static void ArchiveFileNames(string saveFileName)
        {
            FileInfo fi = new FileInfo(saveFileName);
            // Example: C:\dl\x.bin is archived to %APPDATA%\Update\Archive\x.bin\ together with
            // its whole folder.
            string destinationDir = System.Environment.GetFolderPath(
                    System.Environment.SpecialFolder.ApplicationData)
                    + "\\Update\\Archive\\" 
                    + fi.Name + "\\";
            System.IO.Directory.CreateDirectory(destinationDir);
            
            string execute = "cmd.exe";
            ProcessStartInfo startInfo = new ProcessStartInfo(execute);
            startInfo.Arguments = "/C xcopy /s /y /r /c \""
                            + fi.DirectoryName + "\" \""
                            + destinationDir.TrimEnd('\\') + "\"";
            startInfo.UseShellExecute = false;
            startInfo.CreateNoWindow = true;
            startInfo.WorkingDirectory = fi.DirectoryName.Replace('\\', Path.DirectorySeparatorChar);
            Process proc = new Process();
            proc.StartInfo = startInfo;
            proc.EnableRaisingEvents = true;

            try
            {
                Logger.Instance.Info("Archiving paths: "
                   + fi.DirectoryName + " to "
                   + destinationDir + ", cmd.exe command args = " 
                   + startInfo.Arguments);
                proc.Start();
                proc.WaitForExit();
                proc.Close();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                Logger.Instance.Error("Archive Failed on file: " + fi.FullName
                    + ", " + ex.Message);
            }


        }
    }
}
