/*
 * Severity levels in which a higher number means more verbose, with NONE at zero.
 */
using appupdater;
using Ionic.Zip;
using System.Windows.Forms;

namespace appupdater.utility {
    public enum ErrorLevel {
        DEBUG = 100,
        INFO = 75,
        WARNING = 50,
        ERROR = 25,
        NONE = 0
    }
}
