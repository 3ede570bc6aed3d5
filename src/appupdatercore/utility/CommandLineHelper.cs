using appupdater.utility;

namespace appupdatercore.utility
{
    /// <summary>
    /// Sets up and runs the command-line parser for Program.
    /// </summary>
    public static class CommandLineHelper
    {
        /// <summary>
        /// The updater's options, plus the ones Program reads itself: -lang code, -proxy host:port
        /// and -debugpause.
        /// </summary>
        public static void InitCommandLineManager(CommandLineManager clm)
        {
            clm.InitCommandLineManager();
            clm.AddOptionToSpecifications(new CommandLineOption("lang", "language", "Sets the language of the updater.")
            {
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            });
            clm.AddOptionToSpecifications(new CommandLineOption("proxy", "proxy", "Uses the given proxy, as host:port.")
            {
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            });
            clm.AddOptionToSpecifications(new CommandLineOption("debugpause", "debugpause", "Pauses at start so a debugger can attach.")
            {
                ShowInHelp = false
            });
        }

        /// <summary>
        /// 0 on success, -13 for an unknown or malformed option, -14 for incompatible ones.
        /// </summary>
        public static int ParseArguments(CommandLineManager clm, string[] args)
        {
            return clm.ParseArguments(args);
        }
    }
}
