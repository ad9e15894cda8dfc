using Microsoft.Win32;
using System;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// Reads and writes values under a key path that starts with its hive, e.g.
    /// HKCU\Software\Company\App.
    /// </summary>
    public static class RegistryHelper
    {
        public static void WriteValue(string keyPath, string keyName, object value, RegistryValueKind kind)
        {
            (RegistryKey hive, string subKey) = Split(keyPath);
            using RegistryKey key = hive.CreateSubKey(subKey);
            key.SetValue(keyName, value, kind);
        }

        /// <summary>
        /// Gives defaultValue when the key or value is missing or cannot be turned into T.
        /// </summary>
        public static T ReadValue<T>(string keyPath, string keyName, T defaultValue)
        {
            try
            {
                (RegistryKey hive, string subKey) = Split(keyPath);
                using RegistryKey key = hive.OpenSubKey(subKey);
                string text = key?.GetValue(keyName)?.ToString();
                if (text == null)
                {
                    return defaultValue;
                }
                if (typeof(T).IsEnum)
                {
                    return Enum.TryParse(typeof(T), text, true, out object result) ? (T)result : defaultValue;
                }
                return (T)Convert.ChangeType(text, typeof(T));
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
                return defaultValue;
            }
        }

        private static (RegistryKey, string) Split(string keyPath)
        {
            int slash = keyPath.IndexOf('\\');
            string hive = slash < 0 ? keyPath : keyPath.Substring(0, slash);
            string subKey = slash < 0 ? string.Empty : keyPath.Substring(slash + 1);
            RegistryKey root = hive.ToUpperInvariant() switch
            {
                "HKCU" or "HKEY_CURRENT_USER" => Registry.CurrentUser,
                "HKLM" or "HKEY_LOCAL_MACHINE" => Registry.LocalMachine,
                "HKCR" or "HKEY_CLASSES_ROOT" => Registry.ClassesRoot,
                "HKU" or "HKEY_USERS" => Registry.Users,
                _ => throw new ArgumentException($"Unknown registry hive: {hive}", nameof(keyPath)),
            };
            return (root, subKey);
        }
    }
}
