/*
 * Builds an event's log text from a format text and three optional parameter arrays, which derived
 * events fill in their constructors. EntryType starts as Error, and a derived constructor may
 * lower it after the base constructor has run. Message is rebuilt on every read, so it always
 * reflects the current arrays and Text.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace VALMEBEX.Update.Common.Framework.Logging
{
    /// <summary>
    /// The message is the event's text (by default its class name in words, e.g. MigrationFailed
    /// gives "Migration failed"), formatted with or followed by MessageBodyParams, then the
    /// MessageDetailsParams and the AdditionalDataParams, one per line.
    /// </summary>
    public abstract class TraceEventBase : ITraceEvent
    {
        protected TraceEventBase()
        {
            EntryType = EventLogEntryType.Error;
        }

        public object[] MessageBodyParams { get; protected set; }

        public object[] MessageDetailsParams { get; protected set; }

        public object[] AdditionalDataParams { get; protected set; }

        public EventLogEntryType EntryType { get; protected set; }

        protected virtual string Text
        {
            get
            {
                // A space goes before each capital that follows a lowercase letter or a digit. For
                // example, UnhandledException becomes "Unhandled Exception", and the next line
                // turns that into "Unhandled exception".
                var words = Regex.Replace(GetType().Name, "(?<=[a-z0-9])([A-Z])", " $1");
                return words.Substring(0, 1) + words.Substring(1).ToLowerInvariant();
            }
        }

        public string Message
        {
            get
            {
                var text = Text;
                // A null body counts as empty. A text containing {0} therefore needs body params,
                // or string.Format throws a FormatException.
                var body = MessageBodyParams ?? new object[0];
                var message = new StringBuilder();
                // With a placeholder, the params are formatted into the text: "Prerequisite: {0}"
                // with ["disk full"] gives "Prerequisite: disk full". A text that has only {1}
                // takes the else branch.
                if (text.Contains("{0}"))
                {
                    message.Append(string.Format(text, body));
                }
                else
                {
                    message.Append(text);
                    // Without a placeholder, the params are joined after a colon, so [a, b] gives
                    // "Text: a, b"; with no params the text stands alone.
                    if (body.Any())
                    {
                        message.Append(": ").Append(string.Join(", ", body));
                    }
                }
                // Details come before additional data, each on its own line. A null entry appends
                // nothing, which leaves an empty line.
                foreach (var line in (MessageDetailsParams ?? new object[0]).Concat(AdditionalDataParams ?? new object[0]))
                {
                    message.Append(Environment.NewLine).Append(line);
                }
                return message.ToString();
            }
        }
    }
}
