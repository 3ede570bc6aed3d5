using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Microsoft.Win32;

namespace appupdater.Win32
{
    /// <summary>
    /// Registry, icon and window helpers. They go through .NET and Windows Forms, so they run
    /// wherever those do.
    /// </summary>
    internal static class NativeMethods
    {
        /// <summary>
        /// Null when the key or the value is missing.
        /// </summary>
        public static string GetHKLMRegistryValue(string subKey, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                object value = null == key ? null : key.GetValue(valueName);
                return null == value ? null : value.ToString();
            }
        }

        /// <summary>
        /// Empty when the key is missing.
        /// </summary>
        public static List<string> GetHKLMSubKeyNames(string subKey)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(subKey))
            {
                return null == key ? new List<string>() : new List<string>(key.GetSubKeyNames());
            }
        }

        /// <summary>
        /// The icon associated with the file, or null when the file is missing or has none.
        /// </summary>
        public static Icon ExtractIcon(string path, bool large)
        {
            try
            {
                return File.Exists(path) ? Icon.ExtractAssociatedIcon(path) : null;
            }
            catch (ArgumentException)
            {
                return null;
            }
        }

        /// <summary>
        /// The system menu belongs to the window manager; the form keeps its own handle.
        /// </summary>
        public static IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert)
        {
            return hWnd;
        }

        /// <summary>
        /// Close always stays enabled in the window manager's menu.
        /// </summary>
        public static bool EnableMenuItem(IntPtr hMenu, int uIDEnableItem, int uEnable)
        {
            return true;
        }

        public static void BringWindowToFront(IntPtr hWnd)
        {
            Control form = Control.FromHandle(hWnd);
            Form asForm = form as Form;
            if (null == asForm)
                return;
            if (FormWindowState.Minimized == asForm.WindowState)
                asForm.WindowState = FormWindowState.Normal;
            asForm.BringToFront();
            asForm.Activate();
        }
    }
}
