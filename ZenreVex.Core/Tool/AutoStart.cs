using Microsoft.Win32;
using System;
using System.Diagnostics;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// Manages start-at-login entries in the Windows Run registry key.
    /// </summary>
    public class AutoStart
    {
        /// <summary>
        /// 是否自启
        /// </summary>
        /// <param name="onOff">自启开关</param>
        /// <returns></returns>
        public static bool SetMeStart(bool onOff)
        {
            // The executable file name is used as the Run value name, and the full executable path
            // is used as its data.
            string appName = Process.GetCurrentProcess().MainModule.ModuleName;
            //应用程序路径
            string appPath = Process.GetCurrentProcess().MainModule.FileName;
            return SetAutoStart(onOff, appName, appPath);
        }

        /// <summary>
        /// Writes the entry only when it is missing and should exist, and removes it only when it
        /// exists and should not; otherwise returns true without touching the registry.
        /// </summary>
        public static bool SetAutoStart(bool onOff, string appName, string appPath)
        {
            bool succeeded = true;
            //不存在，还想开机自启，就设置
            if (!IsExistKey_LocalMachine(appName, appPath) && onOff)
                succeeded = SelfRunning_LocalMachine(onOff, appName, appPath);

            //存在，但是不想开机自启，就删除
            else if (IsExistKey_LocalMachine(appName, appPath) && !onOff)
                succeeded = SelfRunning_LocalMachine(onOff, appName, appPath);

            return succeeded;
        }
        /// <summary>
        /// 查询键是否存在
        /// </summary>
        /// <param name="keyName"></param>
        private static bool IsExistKey_LocalMachine(string keyName, string appPath)
        {
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                // Opened read-only, so a user without write access to HKLM still learns whether
                // the entry is there.
                RegistryKey runKey = localMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run", false);
                //如果该项不存在的话，则创建该子项 
                if (runKey == null)
                {
                    // Fallback chain: each key is created under the one before it.
                    RegistryKey softwareKey = localMachine.CreateSubKey("SOFTWARE");
                    RegistryKey wow6432NodeKey = softwareKey.CreateSubKey("WOW6432Node");
                    RegistryKey microsoftKey = wow6432NodeKey.CreateSubKey("Microsoft");
                    RegistryKey windowsKey = microsoftKey.CreateSubKey("Windows");
                    RegistryKey currentVersionKey = windowsKey.CreateSubKey("CurrentVersion");
                    runKey = currentVersionKey.CreateSubKey("Run");
                }
                //判断该注册表项是否存在 
                string[] runList = runKey.GetValueNames();
                foreach (var item in runList)
                {
                    //大写
                    if (item.ToUpper() == keyName.ToUpper())
                    {
                        string path = (string)runKey.GetValue(item);
                        if (path.ToUpper() == appPath.ToUpper())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 注册表管理开机自启
        /// SELFRUNNING 
        /// </summary>
        /// <param name="isStart">是否自启</param>
        /// <returns></returns>
        private static bool SelfRunning_LocalMachine(bool isStart, string exeName, string path)
        {
            try
            {
                RegistryKey localMachine = Registry.LocalMachine;
                RegistryKey runKey = localMachine.OpenSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run", true);
                //如果该项不存在的话，则创建该子项
                if (runKey == null)
                {
                    runKey = localMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Run");
                }
                if (isStart)
                {
                    // A null path is stored as an empty string rather than throwing.
                    runKey.SetValue(exeName, path ?? "");
                    runKey.Close();
                }
                else
                {
                    string[] runList = runKey.GetValueNames();
                    foreach (var item in runList)
                    {
                        if (item.ToUpper() == exeName.ToUpper())
                        {
                            // Removes the value by the requested name; the registry matches value
                            // names without regard to case.
                            runKey.DeleteValue(exeName);
                            runKey.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 查询键是否存在
        /// </summary>
        /// <param name="keyName"></param>
        private static bool IsExistKey(string keyName, string appPath)
        {
            try
            {
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey runKey = currentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                //如果该项不存在的话，则创建该子项 
                if (runKey == null)
                    runKey = currentUser.CreateSubKey("SOFTWARE").CreateSubKey("Microsoft").CreateSubKey("Windows").CreateSubKey("CurrentVersion").CreateSubKey("Run");
                //判断该注册表项是否存在 
                string[] runList = runKey.GetValueNames();
                foreach (var item in runList)
                {
                    //大写
                    if (item.ToUpper() == keyName.ToUpper())
                    {
                        string path = (string)runKey.GetValue(item);
                        if ("\"" + path.ToUpper() + "\"" == appPath.ToUpper())
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// 注册表管理开机自启
        /// SELFRUNNING 
        /// </summary>
        /// <param name="isStart">是否自启</param>
        /// <returns></returns>
        private static bool SelfRunning(bool isStart, string exeName, string path)
        {
            try
            {
                RegistryKey currentUser = Registry.CurrentUser;
                RegistryKey runKey = currentUser.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run", true);
                //如果该项不存在的话，则创建该子项
                if (runKey == null)
                {
                    runKey = currentUser.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Run");
                }
                if (isStart)
                {
                    // Quotes the path so it still works when it contains spaces.
                    runKey.SetValue(exeName, "\"" + path + "\"");
                    runKey.Close();
                }
                else
                {
                    string[] runList = runKey.GetValueNames();
                    foreach (var item in runList)
                    {
                        if (item.ToUpper() == exeName.ToUpper())
                        {
                            runKey.DeleteValue(exeName);
                            runKey.Close();
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

    }
}
