/*
 * Holds one command-line option: a short name, long name and description fixed at construction,
 * plus settable fields for help display, whether an argument is taken, the argument value, and
 * lists of options it needs or excludes. Clone yields a separate object whose Argument can be set
 * without touching the source.
 */
using System;
using System.Collections.Generic;

namespace appupdater.utility
{
    public class CommandLineOption : ICloneable
    {
        public enum ArgumentRequirements
        {
            NO_ARGUMENT,
            ARGUMENT_OPTIONAL,
            ARGUMENT_REQUIRED,
        }

        private readonly String shortOption;
        private readonly String longOption;
        private readonly String description;
        private bool showInHelp = true;

        public bool ShowInHelp
        {
            get { return showInHelp; }
            set { showInHelp = value; }
        }

        public bool Required = false;
        public String Argument = null;
        /// <summary>
        /// Defaults to NO_ARGUMENT, so an option takes no value unless this is set.
        /// </summary>
        public ArgumentRequirements ArgumentRequirement = ArgumentRequirements.NO_ARGUMENT;
        public CommandLineOption(String shortOption, String longOption, String description)
        {
            this.shortOption = shortOption;
            this.longOption = longOption;
            this.description = description;
        }

        public string ShortOption
        {
            get { return shortOption; }
        }

        public string LongOption
        {
            get { return longOption; }
        }

        public string Description
        {
            get { return description; }
        }

        public List<string> RequiredSubOptions { get;set; }
        public List<string> IncompatibleOptions { get; set; }
        public object Clone()
        {
            // ShowInHelp is not copied, so a clone always starts with true.
            CommandLineOption newObj = new CommandLineOption(shortOption, longOption, description);
            newObj.Required = Required;
            newObj.Argument = Argument;
            newObj.ArgumentRequirement = ArgumentRequirement;
            // Both lists are shared by reference, so editing a clone's list also changes the
            // source's list.
            newObj.RequiredSubOptions = RequiredSubOptions;
            newObj.IncompatibleOptions = IncompatibleOptions;
            return newObj;
        }
    }
}
