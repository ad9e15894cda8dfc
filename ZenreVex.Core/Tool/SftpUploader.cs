using Renci.SshNet;
using System;
using System.IO;

namespace ZenreVex.Core.Tool
{
    public static class SftpUploader
    {
        /// <summary>
        /// Uploads the file under its own name into the remote folder; a failure is logged and
        /// gives false.
        /// </summary>
        public static bool UploadFile(string host, int port, string user, string password, string localFile, string remoteFolder)
        {
            try
            {
                using SftpClient client = new SftpClient(host, port, user, password);
                client.Connect();
                using FileStream stream = File.OpenRead(localFile);
                client.UploadFile(stream, remoteFolder.TrimEnd('/') + "/" + Path.GetFileName(localFile), true);
                client.Disconnect();
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.Error($"Upload of {localFile} to {host} failed: {ex.Message}");
                return false;
            }
        }
    }
}
