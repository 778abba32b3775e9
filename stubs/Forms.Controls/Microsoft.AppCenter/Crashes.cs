// Stand-in for App Center's Crashes service: TrackError writes the error, its properties and its
// attachments to the log (System.Diagnostics.Trace) instead of sending them.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null, params ErrorAttachmentLog[] attachments)
        {
            var entry = new StringBuilder().Append("Error: ").Append(exception);
            if (properties != null)
            {
                foreach (var property in properties)
                {
                    entry.AppendLine().Append(property.Key).Append(" = ").Append(property.Value);
                }
            }

            foreach (var attachment in attachments ?? Array.Empty<ErrorAttachmentLog>())
            {
                entry.AppendLine().Append("Attachment ").Append(attachment.FileName).Append(": ").Append(attachment.Text);
            }

            Trace.WriteLine(entry.ToString(), "Crashes");
        }
    }

    public class ErrorAttachmentLog
    {
        private ErrorAttachmentLog(string text, string fileName)
        {
            Text = text;
            FileName = fileName;
        }

        public string Text { get; }

        public string FileName { get; }

        /// <summary>
        /// The text is kept as a string in this stub, unlike App Center, which stores it as UTF-8
        /// bytes with a text/plain content type.
        /// </summary>
        public static ErrorAttachmentLog AttachmentWithText(string text, string fileName) => new ErrorAttachmentLog(text, fileName);
    }
}
