// Stand-in for the AutoUpdater.NET update service: the result of one update check.
namespace AutoUpdaterDotNET
{
    public class UpdateInfoEventArgs : EventArgs
    {
        /// <summary>Why the check failed (fetch or feed error); null when it succeeded.</summary>
        public Exception? Error { get; internal set; }

        /// <summary>True when the feed's version is newer than the running program's.</summary>
        public bool IsUpdateAvailable { get; internal set; }

        /// <summary>The version the feed offers, as written there.</summary>
        public string? CurrentVersion { get; internal set; }

        /// <summary>The running program's (entry assembly's) version.</summary>
        public Version? InstalledVersion { get; internal set; }

        /// <summary>The download link from the feed's &lt;url&gt;.</summary>
        public string? DownloadURL { get; internal set; }

        /// <summary>The feed's optional &lt;changelog&gt; link.</summary>
        public string? ChangelogURL { get; internal set; }
    }
}
