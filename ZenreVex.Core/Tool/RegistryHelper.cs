using Microsoft.Win32;
using System;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// Reads and writes values under a current-user key path that starts with its hive, e.g.
    /// HKCU\Software\Company\App.
    /// </summary>
    public static class RegistryHelper
    {
        public static void WriteValue(string keyPath, string keyName, object value, RegistryValueKind kind)
        {
            using RegistryKey key = Registry.CurrentUser.CreateSubKey(SubKey(keyPath));
            key.SetValue(keyName, value, kind);
        }

        /// <summary>
        /// Gives defaultValue when the key or value is missing or names no member of T.
        /// </summary>
        public static T ReadValue<T>(string keyPath, string keyName, T defaultValue) where T : struct, Enum
        {
            try
            {
                using RegistryKey key = Registry.CurrentUser.OpenSubKey(SubKey(keyPath));
                string text = key?.GetValue(keyName)?.ToString();
                return Enum.TryParse(text, true, out T result) ? result : defaultValue;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return defaultValue;
            }
        }

        // Drops the leading "HKCU\".
        private static string SubKey(string keyPath) => keyPath.Substring(keyPath.IndexOf('\\') + 1);
    }
}
