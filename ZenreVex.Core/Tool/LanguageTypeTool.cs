using Microsoft.Win32;
using ZenreVex.Core.Model;

namespace ZenreVex.Core.Tool
{
    public class LanguageTypeTool
    {
        public static void SetLangInfoToRegistry(string keyPath, string keyName, string langId)
        {
            RegistryHelper.WriteValue(keyPath, keyName, langId, RegistryValueKind.String);
        }

        /// <summary>
        /// Falls back to en_US when the value cannot be read.
        /// </summary>
        public static LanguageType GetLangInfoFromRegistry(string keyPath, string keyName)
        {
            return RegistryHelper.ReadValue(keyPath, keyName, LanguageType.en_US);
        }
    }
}
