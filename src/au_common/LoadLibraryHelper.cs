/*
 * Runs requirement checks held in external libraries, either exported functions in native DLLs or
 * public static methods in .NET assemblies, and hands back the XML text each check produces. The
 * native path loads the library, finds the export by name, calls it through a delegate with a
 * fixed-size string buffer and then frees the library. The managed path loads the assembly,
 * resolves the type as the assembly name plus the class name, and invokes the method by
 * reflection. Results come back through ref parameters, and the managed path logs its failures
 * instead of throwing.
 */
using appupdater.utility;
using System;
using System.Runtime.InteropServices;
using System.Reflection;
using System.Text;
using appupdatercore.utility;

namespace au_common
{
    public class LoadLibraryHelper
    {
        private delegate void IsRequirementMetInvoker(StringBuilder xmlMessageOut);

        [DllImport("kernel32", SetLastError = true)]
        static extern IntPtr LoadLibrary(string lpLibFileName);

        [DllImport("kernel32", SetLastError = true)]
        static extern bool FreeLibrary(IntPtr hLibModule);

        [DllImport("kernel32", SetLastError = true, CharSet=CharSet.Ansi)]
        static extern IntPtr GetProcAddress(IntPtr hModule, string lpProcName);

        /// <summary>
        /// The export writes its message into a buffer, which is returned in xmlMessageOut. The
        /// library is always freed after the call, whether or not the export was found.
        /// </summary>
        public static void CheckRequirementNative(string dllPath, string functionName, ref string xmlMessageOut)
        {
            // LoadLibrary returns zero when the library cannot be loaded; nothing else runs then,
            // and xmlMessageOut keeps whatever value the caller passed in.
            IntPtr hModuleInstance = LoadLibrary(dllPath);
            if (hModuleInstance != IntPtr.Zero)
            {
                IntPtr procAddress = GetProcAddress(hModuleInstance, functionName);
                if (procAddress != IntPtr.Zero)
                {
                    // The export must match the delegate: one ANSI string buffer, no return value.
                    IsRequirementMetInvoker method = (IsRequirementMetInvoker)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(IsRequirementMetInvoker));

                    if (method != null)
                    {
                        // The capacity is the buffer size handed to the native code, so the export
                        // has 1024 characters to write into.
                        StringBuilder message = new StringBuilder(1024);
                        method(message);
                        xmlMessageOut = message.ToString();
                    }
                }

                FreeLibrary(hModuleInstance);
            }
        }

        public static void CheckRequirementManaged(string dllPath, string className, string functionName, string xmlMessageIn, ref string xmlMessageOut)
        {
            // Cleared first so that a failure before the result is read leaves an empty string
            // rather than the caller's old value.
            xmlMessageOut = "";

            try
            {
                Logger.Instance.Info("Check rule for managed dll = " + dllPath);

                Assembly asm = Assembly.LoadFrom(dllPath);
                // For an assembly named Rules and a class named DiskCheck this gives
                // Rules.DiskCheck; if no such type exists, GetType returns null and the next call
                // throws into the catch.
                string internalClassName = asm.GetName().Name + "." + className;
                MethodInfo mi = asm.GetType(internalClassName).GetMethod(functionName);
                object[] args = new object[] { xmlMessageIn, null };

                // The null target means the method must be static; reflection writes the out value
                // back into args[1].
                mi.Invoke(null, args);

                // The cast with as yields null if the method stored something other than a string.
                xmlMessageOut = args[1] as string;

                Logger.Instance.Info("Results for: " + dllPath + ", class name = " + className + "function = " + functionName + ", xml = " + xmlMessageOut);
            }
            catch (Exception ex)
            {
                Logger.Instance.Error(ex.Message);
                string error = "Dll Path = " + dllPath + ", Class Name = " + className + ", Function Name = " + functionName + ", XML Msg In = " + xmlMessageIn;
                Logger.Instance.Error(error);
            }
        }
    }
}
