using System;
using System.Diagnostics;
using System.Windows.Forms;
using System.Threading;
using appupdatercore.controllers;
using appupdatercore.models;
using appupdatercore.utility;
using System.IO;
using appupdatercommon.utilities;
using appupdatercore.common;
using appupdatercommon.models;

namespace appupdater
{
  /// <summary>
  /// Summary description for Program.
  /// </summary>
  static class Program
  {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main(string[] args)
    {
      // Mark thread with a name
      Thread.CurrentThread.Name = "MainGUI";

      // LOG NAME
      Logger.LogName = "appupdater";

      // Set up the Command Line Parser
      CommandLineManager clm = new CommandLineManager();
      CommandLineHelper.InitCommandLineManager(clm);

      // Pass command line to Controller...
      ApplicationController.Initialize(Properties.Settings.Default, clm);
      int cliParseOutput = CommandLineHelper.ParseArguments(clm, args);
      if (cliParseOutput < 0)
      {
        Logger.Instance.Error("Failed to parse arguments: " + cliParseOutput);
        ApplicationController.Instance.ExitApplication(cliParseOutput);
      }

      //-debugpause option pauses app for debugging purposes
      if (Array.Exists(args, s => (s == "-debugpause")))
      {
        Logger.Instance.Debug("The debug pause is being used");
        MessageBox.Show("Application paused, attach your debugger");
      }

      // Properties Settings...
      if (clm.HasGivenOption("lang"))
        Properties.Settings.Default.MyLanguage = clm.GetGivenOptionFromString("lang").Argument;

      // Set up exception handling
      Application.ThreadException += Application_ThreadException;
      // Must be set before the first window is created, which happens at Start below.
      Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
      AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;

      // The argument after "-proxy" is masked in the log, e.g. "-proxy host:8080" logs as "-proxy
      // <proxy-settings>"; the first argument is never masked.
      string[] argsFiltered = new string[args.Length];

      if (args.Length > 0)
      {
        argsFiltered[0] = args[0];
        for (int i = 1; i < args.Length; ++i)
        {
          if (args[i - 1] == "-proxy")
            argsFiltered[i] = "<proxy-settings>";
          else
            argsFiltered[i] = args[i];
        }
      }

      Logger.Instance.Info("Command Line: " + FormatStringHelper.ExtractStringArray(argsFiltered, " "));
      // Makes relative paths resolve against the executable's folder, whatever the start
      // directory.
      Directory.SetCurrentDirectory(Application.StartupPath);
      Logger.Instance.Info("Current Working Directory = " + Environment.CurrentDirectory);

      Application.EnableVisualStyles();
      // Must run before any window exists, or it throws.
      Application.SetCompatibleTextRenderingDefault(false);

      ApplicationController.Instance.Start(args, new ApplicationForm());
    }

    static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
    {
      GeneralException((Exception)e.ExceptionObject);
    }

    static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
    {
      GeneralException(e.Exception);
    }

    /// <summary>
    /// Each step has its own guard. Failures while exiting fall back to Application.Exit.
    /// </summary>
    internal static void GeneralException(Exception e)
    {
      try
      {
        Logger.Instance.Error("Unhandled General Exception: " + e);
      }
      catch { }

      try
      {
        if (ApplicationController.Instance.ExecutionRequest == null)
        {
          ApplicationController.Instance.ExitApplication((int)AppUpdaterReturn.UnhandledException);
        }

        // Session 0 has no interactive desktop, so no message box is shown there or for Update
        // runs.
        if (ApplicationController.Instance.ExecutionRequest.Function != ExecutionRequest.PrimaryFunction.Update &&
            Process.GetCurrentProcess().SessionId != 0)
        {
          MessageBox.Show(e.Message);
        }
        ApplicationController.Instance.ExitApplication((int)AppUpdaterReturn.UnhandledException);
      }
      catch
      {
        // If an exception is thrown here it will always cause a stack overflow because it is called from the
        // unhandled exception event.  We just have to silently close the app at this point.  It's going to be broken
        // anyway
        Application.Exit();
      }
    }
  }
}
