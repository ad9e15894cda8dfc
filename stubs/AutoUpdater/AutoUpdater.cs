// Stand-in for the AutoUpdater.NET update service: checks one XML feed and offers its download.
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;

namespace AutoUpdaterDotNET
{
    public static class AutoUpdater
    {
        public delegate void CheckForUpdateEventHandler(UpdateInfoEventArgs args);

        /// <summary>Raised once per Start, after Start has returned, on Start's synchronization context.</summary>
        public static event CheckForUpdateEventHandler CheckForUpdateEvent;

        private static readonly HttpClient Http = new HttpClient();

        /// <summary>
        /// Fetches the update XML at <paramref name="appCast"/> in the background and raises
        /// CheckForUpdateEvent with the result; a failure is reported through Error.
        /// </summary>
        public static void Start(string appCast)
        {
            SynchronizationContext? context = SynchronizationContext.Current;
            var returned = new TaskCompletionSource();
            _ = Task.Run(async () =>
            {
                UpdateInfoEventArgs args = await CheckAsync(appCast);
                await returned.Task;
                if (context != null)
                {
                    context.Post(_ => CheckForUpdateEvent?.Invoke(args), null);
                }
                else
                {
                    // With no CheckForUpdateEvent handler nothing is shown in this stub, unlike
                    // AutoUpdater.NET, which then opens its own update dialog.
                    CheckForUpdateEvent?.Invoke(args);
                }
            });
            returned.SetResult();
        }

        private static async Task<UpdateInfoEventArgs> CheckAsync(string appCast)
        {
            var args = new UpdateInfoEventArgs
            {
                InstalledVersion = Assembly.GetEntryAssembly()?.GetName().Version ?? new Version(0, 0, 0, 0)
            };
            try
            {
                XElement item = XDocument.Parse(await Http.GetStringAsync(appCast)).Root;
                if (item == null || item.Name.LocalName != "item")
                {
                    throw new InvalidDataException("The update XML has no <item> root.");
                }
                string version = item.Element("version")?.Value.Trim();
                string url = item.Element("url")?.Value.Trim();
                if (!Version.TryParse(version, out Version? offered) || string.IsNullOrEmpty(url))
                {
                    throw new InvalidDataException("The update XML needs a valid <version> and a <url>.");
                }
                args.CurrentVersion = version;
                args.DownloadURL = url;
                args.ChangelogURL = item.Element("changelog")?.Value.Trim();
                args.IsUpdateAvailable = offered > args.InstalledVersion;
            }
            catch (Exception ex)
            {
                args.Error = ex;
            }
            return args;
        }

        /// <summary>
        /// Shows the checked version; when a newer one is offered and the user accepts,
        /// opens its download link.
        /// </summary>
        public static void ShowUpdateForm(UpdateInfoEventArgs args)
        {
            ArgumentNullException.ThrowIfNull(args);
            if (!args.IsUpdateAvailable)
            {
                MessageBox.Show($"You are using the latest version ({args.InstalledVersion}).",
                    "Update", MessageBoxButton.OK, MessageBoxImage.Information);
                return;
            }
            string changelog = string.IsNullOrEmpty(args.ChangelogURL) ? "" : $"\nChanges: {args.ChangelogURL}";
            string text = $"Version {args.CurrentVersion} is available (installed: {args.InstalledVersion}).{changelog}\n\nDownload it now?";
            if (MessageBox.Show(text, "Update", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }
            try
            {
                // This stub only opens the download link through the shell, unlike
                // AutoUpdater.NET's update form, which downloads the update itself and also offers
                // skip and remind-later choices.
                Process.Start(new ProcessStartInfo(args.DownloadURL) { UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MessageBox.Show($"Could not open {args.DownloadURL}: {ex.Message}",
                    "Update", MessageBoxButton.OK, MessageBoxImage.Error);
            }
        }
    }
}
