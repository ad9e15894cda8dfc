/*
 * Checks whether an external program is running, by process name or by executable path, and
 * launches it when it is not. EnsureProcessRunningWithRetryAsync calls EnsureProcessRunning once
 * per attempt. That method picks one of the two checks and, if the check fails, calls
 * StartProcess. No state is shared between calls, and failures are written through LogHelper.Debug
 * and reported as false rather than thrown.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;

namespace ZenreVex.Core.Tool
{
    /// <summary>
    /// 提供监视和启动程序的功能。
    /// </summary>
    public class ProgramMonitor
    {
        /// <summary>
        /// 检查指定进程是否正在运行。
        /// </summary>
        /// <param name="processName">进程名称（不需要包含.exe后缀）。</param>
        /// <returns>如果进程正在运行返回true，否则返回false。</returns>
        public static bool IsProcessRunningByName(string processName)
        {
            // A failed lookup is logged and treated as not running, which makes
            // EnsureProcessRunning try to start another copy.
            try
            {
                // Matching is on the bare process name, so "Tool" finds Tool.exe but "Tool.exe"
                // finds nothing.
                return Process.GetProcessesByName(processName).Length > 0;
            }
            catch (Exception ex)
            {
                LogHelper.Debug($"检查进程 '{processName}' 时出错：{ex.Message}");
                return false;
            }
        }
/// <summary>
/// 通过程序文件路径检查进程是否正在运行。
/// </summary>
/// <param name="exeFullPath">可执行文件的完整路径</param>
/// <returns>是否正在运行</returns>
public static bool IsProcessRunningByPath(string exeFullPath)
{
    // A missing file ends the check before any process is examined.
    if (!File.Exists(exeFullPath))
    {
        LogHelper.Debug($"错误：程序文件不存在于路径 '{exeFullPath}'");
        return false;
    }

    string exeName = Path.GetFileNameWithoutExtension(exeFullPath);
    // Normalizing the expected path lets a relative argument compare against each candidate's
    // absolute module path.
    string exeFullPathExpected = Path.GetFullPath(exeFullPath);

    try
    {
        Process[] processes = Process.GetProcessesByName(exeName);
        foreach (var proc in processes)
        {
            // Reading MainModule can throw for processes this one may not inspect; catching per
            // process keeps the loop checking the rest.
            try
            {
                if (string.Equals(Path.GetFullPath(proc.MainModule.FileName), exeFullPathExpected, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Debug($"警告：无法访问进程 '{proc.ProcessName}' 的路径信息。{ex.Message}");
            }
        }
    }
    catch (Exception ex)
    {
        LogHelper.Debug($"按路径检查进程时出错：{ex.Message}");
    }

    return false;
}

/// <summary>
/// 确保指定进程正在运行。如果进程未运行，则尝试启动它。
/// </summary>
/// <param name="processName">进程名称（不需要包含.exe后缀）。</param>
/// <param name="exeFullPath">如果进程未运行，此路径将用于启动进程。</param>
/// <param name="usePathCheck">是否启用进程名+路径检查（默认 false）</param>
/// <returns>如果进程已经在运行或成功启动则返回true，否则返回false。</returns>
public static bool EnsureProcessRunning(string processName, string exeFullPath, bool usePathCheck = false)
{
    // With usePathCheck, processName only labels the log lines; without it, exeFullPath is ignored
    // for detection, so a same-named process from any folder counts as running.
    bool isRunning = usePathCheck
        ? IsProcessRunningByPath(exeFullPath)
        : IsProcessRunningByName(processName);

    if (isRunning)
    {
        LogHelper.Debug($"程序 '{processName}' 正在运行。");
        return true;
    }
    else
    {
        LogHelper.Debug($"程序 '{processName}' 未运行，正在尝试启动...");
        return StartProcess(exeFullPath);
    }
}

/// <summary>
/// 启动指定的程序。
/// </summary>
/// <param name="exeFullPath">要启动的程序的完整路径。</param>
/// <returns>如果启动成功返回true，否则返回false。</returns>
private static bool StartProcess(string exeFullPath)
{
    try
    {
        // Rechecked here because the name-based branch of EnsureProcessRunning never looks at the
        // file.
        if (!File.Exists(exeFullPath))
        {
            LogHelper.Debug($"错误：要启动的程序不存在于路径 '{exeFullPath}'");
            return false;
        }

        // The working directory is the program's own folder, so it resolves relative files from
        // there. The launch is not awaited, so true only means the start call returned without
        // throwing.
        Process.Start(new ProcessStartInfo
        {
            FileName = exeFullPath,
            UseShellExecute = true,
            WindowStyle = ProcessWindowStyle.Normal,
            WorkingDirectory = Path.GetDirectoryName(exeFullPath)
        });

        LogHelper.Debug($"已成功启动程序：{exeFullPath}");
        return true;
    }
    catch (Exception ex)
    {
        LogHelper.Debug($"启动程序失败：{ex.Message}");
        return false;
    }
}

/// <summary>
/// 异步地确保指定进程正在运行，并在等待一段时间后重试。
/// </summary>
/// <param name="processName">进程名称（不需要包含.exe后缀）。</param>
/// <param name="exeFullPath">如果进程未运行，此路径将用于启动进程。</param>
/// <param name="maxRetries">最大重试次数（默认为3）。</param>
/// <param name="retryDelayMs">每次重试之间的延迟时间（默认为2000毫秒）。</param>
/// <param name="usePathCheck">是否启用进程名+路径检查（默认 false）</param>
/// <returns>如果进程已经在运行或成功启动则返回true，否则返回false。</returns>
public static async Task<bool> EnsureProcessRunningWithRetryAsync(
    string processName,
    string exeFullPath,
    int maxRetries = 3,
    int retryDelayMs = 2000,
    bool usePathCheck = false)
{
    // maxRetries counts total attempts, the first included; zero or less skips the loop and
    // returns false. A successful launch returns true on that attempt, so later attempts only run
    // after a launch failed. The defaults give three attempts with two 2000 ms waits.
    int attempt = 1;

    while (attempt <= maxRetries)
    {
        LogHelper.Debug($"尝试第 {attempt} 次检查并启动...");

        if (EnsureProcessRunning(processName, exeFullPath, usePathCheck))
        {
            return true;
        }

        if (attempt < maxRetries)
        {
            LogHelper.Debug($"等待 {retryDelayMs} 毫秒后重试...");
            await Task.Delay(retryDelayMs);
        }

        attempt++;
    }

    LogHelper.Debug($"经过 {maxRetries} 次尝试，仍无法启动程序 '{processName}'。");
    return false;
}

    }
}
