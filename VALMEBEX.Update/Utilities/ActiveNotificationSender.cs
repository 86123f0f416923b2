using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Framework.I18N;
using VALMEBEX.Update.Common.Framework.Logging;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Utilities
{
    /// <summary>
    /// Writes each notification as a small text file into the FTP folder of the system configuration
    /// (ActiveNotifications.Uri, .Username, .Password). With no Uri configured nothing is sent.
    /// </summary>
    public class ActiveNotificationSender : IActiveNotificationSender
    {
        private const string TestFileName = "ActiveNotificationsTest.txt";

        private readonly IUpdaterSystemConfigurationRepository systemConfiguration;
        private readonly IClock clock;
        private readonly ILog log;

        private static I18NProperties I18N
        {
            get { return I18NProperties.Instance; }
        }

        public ActiveNotificationSender(IUpdaterSystemConfigurationRepository systemConfiguration, IClock clock, ILog log)
        {
            this.systemConfiguration = systemConfiguration;
            this.clock = clock;
            this.log = log;
        }

        /// <summary>
        /// Writes (and overwrites) one test file; false when the site is not configured, not reachable
        /// or not writable.
        /// </summary>
        public bool TestActiveNotificationsServer()
        {
            try
            {
                Upload(systemConfiguration.Read().ActiveNotificationsConfiguration, TestFileName, BuildText(string.Empty));
                return true;
            }
            catch (Exception ex)
            {
                log.Verbose(ex.Message);
                return false;
            }
        }

        public void SendFailedRollbackNotification(string message)
        {
            Send(message);
        }

        public void SendExtensionNotification(bool success, string extName)
        {
            Send(string.Format("{0}: {1}", extName, success ? I18N.HistoryStatusSuccess : I18N.HistoryStatusFailed));
        }

        /// <summary>
        /// A notification that cannot be sent is only logged, so it never stops the run that sends it.
        /// </summary>
        private void Send(string message)
        {
            var site = systemConfiguration.Read().ActiveNotificationsConfiguration;
            if (site == null || string.IsNullOrEmpty(site.Uri))
            {
                return;
            }

            try
            {
                Upload(site, string.Format("{0}_{1:yyyyMMddHHmmssfff}.txt", Environment.MachineName, clock.Now), BuildText(message));
            }
            catch (Exception ex)
            {
                log.Verbose(ex.Message);
            }
        }

        /// <summary>
        /// Office name is the machine name; HER-id and telephone are kept nowhere in the updater and stay
        /// blank.
        /// </summary>
        private static string BuildText(string message)
        {
            var text = new StringBuilder();
            text.AppendLine(string.Format("{0}: {1}", I18N.ActiveNotificationsOfficeName, Environment.MachineName));
            text.AppendLine(string.Format("{0}: ", I18N.ActiveNotificationsHerId));
            text.AppendLine(string.Format("{0}: ", I18N.ActiveNotificationsOfficePhone));
            text.AppendLine(string.Format("{0}: {1}", I18N.ActiveNotificationsOfficeIpAddress, GetIpAddress()));
            text.AppendLine(string.Format("{0}: {1}", I18N.ActiveNotificationsFailureMessage, message));
            return text.ToString();
        }

        private static string GetIpAddress()
        {
            try
            {
                var address = Dns.GetHostAddresses(Dns.GetHostName()).FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork);
                return address != null ? address.ToString() : string.Empty;
            }
            catch (SocketException)
            {
                return string.Empty;
            }
        }

        private static void Upload(DownloadSite site, string fileName, string text)
        {
            var request = (FtpWebRequest)WebRequest.Create(new Uri(site.Uri.TrimEnd('/') + "/" + fileName));
            request.Method = WebRequestMethods.Ftp.UploadFile;
            if (!string.IsNullOrEmpty(site.Username))
            {
                request.Credentials = new NetworkCredential(site.Username, site.Password);
            }

            var bytes = Encoding.UTF8.GetBytes(text);
            using (var stream = request.GetRequestStream())
            {
                stream.Write(bytes, 0, bytes.Length);
            }

            using (request.GetResponse())
            {
            }
        }
    }
}
