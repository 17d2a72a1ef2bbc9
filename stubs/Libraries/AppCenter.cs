// Stand-in for Microsoft.AppCenter, .Analytics and .Crashes (not served here). Not the real
// library: Start does nothing, TrackEvent prints a line, and there was no crash in the last session.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        /// <summary>
        /// An empty body here, so services passed in are never started; the real AppCenter.Start
        /// configures the SDK with the secret and starts each service.
        /// </summary>
        public static void Start(string appSecret, params Type[] services) { }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            Console.WriteLine("Analytics: " + name + (properties == null ? "" : " " + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value))));
        }
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public class ErrorReport
    {
        public DateTimeOffset AppErrorTime { get; set; }
        public Exception Exception { get; set; }
    }

    public class ErrorAttachmentLog
    {
        public string Text { get; set; }
        public string FileName { get; set; }

        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName)
        {
            return new ErrorAttachmentLog { Text = text, FileName = fileName };
        }
    }

    public class SendingErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public class SentErrorReportEventArgs : EventArgs
    {
        public ErrorReport Report { get; set; }
    }

    public delegate IEnumerable<ErrorAttachmentLog> GetErrorAttachmentsCallback(ErrorReport report);
    public delegate void SendingErrorReportEventHandler(object sender, SendingErrorReportEventArgs e);
    public delegate void SentErrorReportEventHandler(object sender, SentErrorReportEventArgs e);

    public static class Crashes
    {
        /// <summary>
        /// This stub only stores the callback and never calls it. The real Crashes service calls it
        /// to collect attachments for each crash report it sends.
        /// </summary>
        public static GetErrorAttachmentsCallback GetErrorAttachments { get; set; }

#pragma warning disable CS0067 // no crash is ever reported here
        public static event SendingErrorReportEventHandler SendingErrorReport;
        public static event SentErrorReportEventHandler SentErrorReport;
#pragma warning restore CS0067

        public static Task<bool> HasCrashedInLastSessionAsync() => Task.FromResult(false);

        public static Task<ErrorReport> GetLastSessionCrashReportAsync() => Task.FromResult<ErrorReport>(null);
    }
}
