using appupdater.controllers;
using appupdatercore.utility;

namespace appupdatercore.models
{
    /// <summary>
    /// What this run was asked to do, read from the parsed command line.
    /// </summary>
    public class ExecutionRequest
    {
        /// <summary>
        /// Interactive: find the installed applications and ask. Check: -c/-h, silent, the exit
        /// code tells. Update: -d/-r/-x, update without the application list. IpcServer: -ipc.
        /// </summary>
        public enum PrimaryFunction { Interactive, Check, Update, IpcServer }

        public enum DisplayModusType { Default, Install }

        public ExecutionRequest(CommandLineManager clm)
        {
            Builds = new BuildIdentifier[0];
            Automated = clm.HasGivenOption("auto");
            Precheck = clm.HasGivenOption("precheck");
            SkipManagedCheck = clm.HasGivenOption("m");
            ShowBillboards = clm.HasGivenOption("billboard");
            if (clm.HasGivenOption("ipc"))
                Function = PrimaryFunction.IpcServer;
            else if ((clm.HasGivenOption("c") || clm.HasGivenOption("h")) && !clm.HasGivenOption("prompt"))
                Function = PrimaryFunction.Check;
            else if (clm.HasGivenOption("d") || clm.HasGivenOption("r") || clm.HasGivenOption("x"))
                Function = PrimaryFunction.Update;

            // -d and -h resolve the build first; -c and -r use it as given.
            BuildIdentifier build = UIBuildIDStatusData.GetBuildIDStatusDataFromCommandLine() as BuildIdentifier;
            if (null != build && !string.IsNullOrEmpty(build.BuildID))
            {
                if (clm.HasGivenOption("d") || clm.HasGivenOption("h"))
                    build.BuildID = DownloadController.Instance.GuessAtBuildID(build.BuildID);
                build.SelectedForInstall = true;
                Builds = new[] { build };
            }

            VisibleUI = PrimaryFunction.Interactive == Function || clm.HasGivenOption("s");
            RunModal = VisibleUI;
            HideSearchForUpdate = PrimaryFunction.Update == Function;
            DisplayModus = PrimaryFunction.Update == Function ? DisplayModusType.Install : DisplayModusType.Default;
        }

        public PrimaryFunction Function { get; private set; }
        public DisplayModusType DisplayModus { get; private set; }
        public bool VisibleUI { get; private set; }
        public bool HideSearchForUpdate { get; private set; }
        public bool RunModal { get; private set; }
        public bool ShowBillboards { get; private set; }
        public bool Automated { get; private set; }
        public bool Precheck { get; private set; }
        public bool SkipManagedCheck { get; private set; }

        /// <summary>
        /// The builds given on the command line, or those found installed once enumerated.
        /// </summary>
        public BuildIdentifier[] Builds { get; set; }
    }
}
