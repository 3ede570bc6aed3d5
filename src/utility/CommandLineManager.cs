using System;
using System.Collections.Generic;
using System.Text;

using appupdater.controllers;
using appupdater.utility;
using appupdatercore.controllers;
using au_common;

namespace appupdatercore.utility
{
    /// <summary>
    /// Keeps two lists: the options the updater accepts, and clones of the ones given on this
    /// command line. Clones keep an argument given to one run off the specification.
    /// </summary>
    public class CommandLineManager
    {
        private readonly List<CommandLineOption> OptionsSpecification = new List<CommandLineOption>();
        private readonly List<CommandLineOption> OptionsGiven = new List<CommandLineOption>();

        /// <summary>
        /// Starts with no options; CommandLineHelper.InitCommandLineManager fills the specification.
        /// </summary>
        public CommandLineManager()
        {
        }

        /// <summary>
        /// Gets the option with the given short- or longString-Option.
        /// Returns null if there is no such option.
        /// </summary>
        /// <param name="optionString"></param>
        /// <returns></returns>
        public CommandLineOption GetGivenOptionFromString(string optionString)
        {
            foreach (CommandLineOption o in OptionsGiven)
            {
                if (o.ShortOption == optionString || o.LongOption == optionString)
                {
                    return o;
                }
            }

            var foundGiven = false;
            foreach (var o in OptionsSpecification)
            {
                if (o.ShortOption == optionString || o.LongOption == optionString)
                {
                    foundGiven = true;
                }
            }

            if (!foundGiven)
            {
                Logger.Instance.Error("The given command line option " + optionString + " is not in the specifications.");
                ApplicationController.Instance.ExitApplication((int)MeldanixExitCode.InvalidCommandType);
            }

            return null;
        }
        public bool HasGivenOption(string optionString)
        {
            return GetGivenOptionFromString(optionString) != null;
        }

        /// <summary>
        /// Rejects an option whose short or long name collides with either name of one already
        /// specified, so a name never maps to two options.
        /// </summary>
        public void AddOptionToSpecifications(CommandLineOption option)
        {
            if (GetClonedOptionFromSpecifications(option.ShortOption) != null || (GetClonedOptionFromSpecifications(option.LongOption) != null))
            {
                throw (new Exception("You cannot add a command to the specifications twice. Your code is wrong. Command: " + option.ShortOption));
            }
            OptionsSpecification.Add(option);
        }

        /// <summary>
        /// Logs an error even on a match, so each successful lookup writes to the error log.
        /// </summary>
        private CommandLineOption GetClonedOptionFromSpecifications(string optionString)
        {
            foreach (CommandLineOption o in OptionsSpecification)
            {
                if (o.ShortOption == optionString || o.LongOption == optionString)
                {
                    Logger.Instance.Error("Cloned option short = " + o.ShortOption + " cloned long option = " + o.LongOption + "is not equal to " + optionString);
                    return (CommandLineOption)o.Clone();
                }
            }

            return null;
        }
        /// <summary>
        /// Goes through the args-array and constructs a hashmap from short argument names to the respective argument.
        /// It is assumed that each argument starts with an '-'.
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        private int InitializeArguments(string[] args)
        {
            CommandLineOption lastOption = null;
            for (int i = 0; i < args.Length; i++)
            {
                // An empty argument string is no option, so it is taken as a value.
                if (args[i].Length > 0 && args[i][0] == '-')
                {
                    // Only the single leading '-' is removed, so "-check" matches the long name
                    // "check" and "--check" matches nothing.
                    string shortOption = args[i].Substring(1);
                    CommandLineOption o = GetClonedOptionFromSpecifications(shortOption);
                    if (o == null)
                    {
                        Logger.Instance.Error("Command -" + shortOption + " is unsupported.");
                        return (int)MeldanixExitCode.InvalidCommandType;
                    }
                    else
                    {
                        lastOption = o;
                        // Giving the same option twice adds two entries; the lookup finds only the
                        // first, so the second's argument is ignored.
                        OptionsGiven.Add(lastOption);
                    }
                }
                else
                {
                    if (lastOption == null || lastOption.ArgumentRequirement == CommandLineOption.ArgumentRequirements.NO_ARGUMENT)
                    {
                        Logger.Instance.Error("Last Option = " + lastOption + " doesn't exist");
                        return (int)MeldanixExitCode.InvalidCommandType;
                    }
                    else
                    {
                        lastOption.Argument = args[i];
                        // Clears the target so a second bare value after one option fails instead
                        // of overwriting the first.
                        lastOption = null;
                    }
                }
            }
            foreach (CommandLineOption o in OptionsGiven)
            {
                if (o.ArgumentRequirement == CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED && o.Argument == null)
                {
                    Logger.Instance.Error("Option argument required = " + o.Argument + " doesn't exist");
                    return (int)MeldanixExitCode.InvalidCommandType;
                }
            }

            // This and the next check run only after the whole line is read, so an option may name
            // another that appears later.
            foreach (CommandLineOption o in OptionsGiven)
            {
                if (o.RequiredSubOptions != null)
                {
                    foreach (string shortOption in o.RequiredSubOptions)
                    {
                        if (HasGivenOption(shortOption) == false)
                        {
                            Logger.Instance.Error("Command line option for required sub options = " + shortOption + " doesn't exist");
                            return (int)MeldanixExitCode.InvalidCommandType;
                        }
                    }
                }
            }

            foreach (CommandLineOption o in OptionsGiven)
            {
                if (o.IncompatibleOptions != null)
                {
                    foreach (string shortOption in o.IncompatibleOptions)
                    {
                        if (HasGivenOption(shortOption) == true)
                        {
                            Logger.Instance.Error("Command line option in incompatible options = " + shortOption + " doesn't exist");
                            return (int)MeldanixExitCode.IncompatibleCommands;
                        }
                    }
                }
            }

            return 0;
        }
        /// <summary>
        /// Uses ShortOption, LongOption, Description and ArgumentRequirements from all elements of OptionsSpecification to build a readable help string.
        /// </summary>
        /// <returns></returns>
        public string GetHelpString()
        {
            StringBuilder sb = new StringBuilder();
            foreach (CommandLineOption o in OptionsSpecification)
            {
                if (o.ShowInHelp)
                {
                    sb.Append("-" + o.ShortOption);
                    if (o.ArgumentRequirement == CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED)
                    {
                        sb.Append(" [required-argument]\t");
                    }
                    else if (o.ArgumentRequirement == CommandLineOption.ArgumentRequirements.ARGUMENT_OPTIONAL)
                    {
                        sb.Append(" [optional-argument]\t");
                    }
                    else
                    {
                        // Three tabs stand in for the argument marker so descriptions line up in
                        // the help output.
                        sb.Append("\t\t\t");//to fill out the space of " [required-argument]\t" or " [optional-argument]\t" that's missing
                    }

                    sb.Append(" " + o.Description + " (long version: " + o.LongOption + ")\r\n");
                }

            }
            return sb.ToString();
        }

        public int ParseArguments(string[] args)
        {
            // No arguments means a normal run with no options given.
            if (args.Length == 0) return 0;

            string[] parsedArgs;
            // An old-style call is recognised only by its first argument lacking a leading '-'.
            if (args.Length > 0 && args[0].StartsWith("-") == false)
            {//old-style "build -1" or old-style edriven / external call "come.from.outside;come.from.outside;build -12345 -path some.path -name DRIVEN_GAME_NAME"
                parsedArgs = TranslateCommandLineArguments(args);
            }
            else
            {//new-style
                parsedArgs = args;
            }
            DownloadController.Instance.IsCommandLineCheck = true;
            return InitializeArguments(parsedArgs);
        }
        //EDriven works by having the setup engine call the updater with a long long up a huge arugment value 
        //(whereas before it called it with the build number only as a laucnh param)
        //that huge string has up to 5 parts all separated by a ';' character.
        //Here's an example:  "code.Login;build -colorunbitMP12009a514694394444445915677fa9bb1 -path \"./\" -name GameName;com.domain.name.that.identifies.game.to.code.in.udrivenclass;C:\Users\Public Documents\MyGameDirectory;False"
        //Basically, all of the updater's 'old-style' launch params are 'build' to updater, '-' to method, 'colorunbitMP12009a514694394444445915677fa9bb1' to the build id for the game.
        //Then the next 3 parameters ('-path "./", '-name GameName', and '-gamedomainname com.domain.name.that.identifies.game.to.code.in.udrivenclass') are the new long name parameters used for udriven.
        //the last call param is a boolean to set whether you want to see the updater banner window when the update happens ('-show')
        //the lauch param designed to be sent to the engine is, include in first part, with a ';' separator in between it.
        //code.Login;build -colorunbitMP12009a514694394444445915677fa9bb1 -path \"./\" -name GameName;com.domain.name.that.identifies.game.to.code.in.udrivenclass;C:\Users\Public Documents\MyGameDirectory;False
        //Called from the Main method only
        private static String[] TranslateCommandLineArguments(IEnumerable<string> args)
        {
            // Example: "code.Login;build -b1 -path ./;Game;C:\Dir;True" gives "-code.Login",
            // "build -b1 ", "-build ", "-b1 ", "-path ./", "-name", "Game", "-path", "C:\Dir",
            // "-show".
            List<string> cmdLineArgs = new List<string>();
            string fullArgs = "";
            //first convert the IEnumerable into a single string
            foreach (string arg in args)
            {
                // The arguments are joined with nothing between them, so any spaces the shell
                // split on are lost before splitting on ';'.
                fullArgs += arg;
            }

            //then split it into arrays based on the ';' character
            string[] fullArgsArray1 = fullArgs.Split(';');

            //Then convert the first array to the virtual equivalent of script that uses command line
            //it to call the updater.  At max.  Basically the calls to udriven use the following string
            //'code.Login;build -colorunbitMP12009a514694394444445915677fa9bb1 -path \"./\" -name GameName;com.domain.name.that.identifies.game.to.code.in.udrivenclass;C:\Users\Public Documents\MyGameDirectory;False'
            //'code.Login;build -xxxxxbuildIdHere -path \"./\" -name GameName;domainname.that.identifies.game.to.code.in.udrivenclass;pathToGameEXE;True'
            //This means that ony max of length arg[4][5] is legal:
            /*
             * build
             * -
             * build ID value
             * -path [optional, actually required]
             * path value to where the launcher is to run
             * -name [optional, actually required]
             * game name to show the UI Build status
             * 
             * No other uses of '-' will exist just yet.
             * Therefore the commands are limited to the ones above including the command option sequence.
             */

            string[] fullArgsArray2 = fullArgsArray1[0].Split('-');

            // Every piece gets a '-' back, including the text before the first '-', so that piece
            // must itself name a valid option.
            for (int arg1_index = 0; arg1_index < fullArgsArray2.Length; arg1_index++)
            {
                cmdLineArgs.Add("-" + fullArgsArray2[arg1_index]);
            }

            //Then insert the build value to the 2(index = 1) position
            if (fullArgsArray1.Length >= 2) 
            {
                // Index 1 follows the first dash piece, so the second ';' section becomes that
                // option's argument.
                cmdLineArgs.Insert(1, fullArgsArray1[1]);
            }

            if(fullArgsArray1.Length >= 3)
            {
                //after split by ';', they will be split by - if exists.
                //Then convert the '3'(index = 2) array into the the appropriate args
                //which mean the call to the updater should not be from -path \"./\" -name GameName;com.domain.name.that.identifies.game.to.code.in.udrivenclass
                //to -path ./ -name GameName -gamedomainname com.domain.name.that.identifies.game.to.code.in.udrivenclass
                if (!string.IsNullOrEmpty(fullArgsArray1[2]) && !(fullArgsArray1[2] == "\"\""))
                {
                    cmdLineArgs.Add("-name");
                    cmdLineArgs.Add(fullArgsArray1[2]);
                }
            }

            if (fullArgsArray1.Length >= 4)
            {
                // An empty pair of quotes counts as no path, so no -path is added.
                if (!string.IsNullOrEmpty(fullArgsArray1[3]) && !(fullArgsArray1[3] == "\"\""))
                {
                    cmdLineArgs.Add("-path");
                    cmdLineArgs.Add(fullArgsArray1[3]);
                }
            }

            if (fullArgsArray1.Length >= 5)
            {
                //The last call param is a boolean to set whether you want to see the updater banner window 
                //when the update happens ('-show')
                if (!string.IsNullOrEmpty(fullArgsArray1[4]) && !(fullArgsArray1[4] == "\"\"") && fullArgsArray1[4].ToLower() == "true")
                {
                    cmdLineArgs.Add("-show");
                }
            }
            
            return cmdLineArgs.ToArray();

        }

        /// <summary>
        /// The four action options c, d, h and r each require an argument and exclude the others
        /// and x, so at most one action runs. x takes an optional argument and is left out of the
        /// help.
        /// </summary>
        internal void InitCommandLineManager()
        {
            CommandLineOption o = new CommandLineOption("c", "check", "Checks if an update is available by using the passed build ID.")
            {
                ShowInHelp = true,
                IncompatibleOptions = new List<string>() { "h", "d", "r", "x" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("d", "download", "Resolves the passed build ID, downloads and installs the update.")
            {
                ShowInHelp = true,
                IncompatibleOptions = new List<string>() { "h", "c", "r", "x" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("h", "hint", "Resolves the passed build ID and checks if an update is available.")
            {
                ShowInHelp = true,
                IncompatibleOptions = new List<string>() { "c", "d", "r", "x" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("r", "relative", "Downloads and installs an update by using the passed build ID.")
            {
                ShowInHelp = true,
                IncompatibleOptions = new List<string>() { "h", "d", "c", "x" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("x", "crashsoupdate", "Checks for updates using the registry, and downloads and installs them.")
            {
                ShowInHelp = false,
                IncompatibleOptions = new List<string>() { "h", "d", "c", "r" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_OPTIONAL
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("n", "name", "Specifies the name of the application which is getting updated. This name will be displayed in the updater.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("p", "path", "Specifies the install path to the application to be updated.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.ARGUMENT_REQUIRED
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("s", "show", "Determines whether the updater window will be shown. If this argument is not present, updater will run in system tray.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("m", "managed", "Specifies that the check for managed environment should be skipped.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("prompt", "prompt", "Prompt the user on exit if no update exists.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("precheck", "precheck", "Prompt the user if the they don't make the requirements.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("billboard", "billboard", "Displays the default and download billboards.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("archive", "archive", "Displays the default and download billboards.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            // The IPC server mode excludes every action option.
            o = new CommandLineOption("ipc", "ipc-servermode", "Creates the ipc server mode to accept requests for download.")
            {
                ShowInHelp = true,
                IncompatibleOptions = new List<string>() { "h", "d", "r", "c", "x" },
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);

            o = new CommandLineOption("auto", "automate", "Run in automated mode so user is not prompted.")
            {
                ShowInHelp = true,
                ArgumentRequirement = CommandLineOption.ArgumentRequirements.NO_ARGUMENT
            };
            AddOptionToSpecifications(o);
        }
    }
}
