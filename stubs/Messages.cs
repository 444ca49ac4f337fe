// Stand-in for the builder's message library: severities, raw messages with their submission and
// context handling, and the message log. The builder's message catalogue is not here, so a message's
// text is built from what the message holds: severity, module, numbers, code, class name and parameters.
namespace torneTec.Selvoro.Common.Libraries.SelvoroTypes
{
    /// <summary>
    /// The severity of a builder message.
    /// </summary>
    public enum Severity
    {
        Info,
        Warning,
        Error,
        ApplicationError,
        Fatal,
        WARNING = Warning,
        ERROR = Error
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderTypes.Messages
{
    using torneTec.Selvoro.Common.Libraries.SelvoroTypes;

    /// <summary>
    /// A message that was submitted to the log.
    /// </summary>
    public interface ISubmittedMessage
    {
        Severity Severity { get; }

        string MessageText { get; }

        /// <summary>
        /// Gets a value indicating whether this message is an error, or, for a context, whether an
        /// error was submitted while it was open.
        /// </summary>
        bool HasErrors { get; }

        /// <summary>
        /// Gets the number of contexts that were open when the message was submitted.
        /// </summary>
        int Depth { get; }
    }
}

namespace torneTec.Selvoro.Common.Libraries.BuilderCore.Messages
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using torneTec.Selvoro.Common.Libraries.BuilderTypes.Messages;
    using torneTec.Selvoro.Common.Libraries.SelvoroTypes;

    /// <summary>
    /// How the builder shows a message.
    /// </summary>
    public enum DialogFormat
    {
        normal,
        DoNotShow,
        ModalDialog
    }

    /// <summary>
    /// Helpers for message parameters.
    /// </summary>
    public static class MessageParameter
    {
        /// <summary>
        /// Marks a value as a parameter value; here the value is handed on as the parameter text.
        /// </summary>
        public static string EncodeValueInformation(string value)
        {
            return value;
        }
    }

    /// <summary>
    /// Every message submitted since the log was last cleared.
    /// </summary>
    public static class MessageLog
    {
        private static readonly List<ISubmittedMessage> messages = new List<ISubmittedMessage>();

        public static IReadOnlyList<ISubmittedMessage> Messages
        {
            get { return messages; }
        }

        /// <summary>
        /// Empties the log and closes every open context.
        /// </summary>
        public static void Clear()
        {
            messages.Clear();
            RawBuilderMessage.OpenContexts.Clear();
        }

        internal static void Add(ISubmittedMessage message)
        {
            messages.Add(message);
        }
    }

    /// <summary>
    /// A message of a builder module, identified by its module name, numbers and code.
    /// </summary>
    public abstract class RawBuilderMessage
    {
        internal static readonly List<SubmittedMessage> OpenContexts = new List<SubmittedMessage>();

        private readonly List<object> parameters = new List<object>();

        protected RawBuilderMessage(Severity severity)
        {
            this.Severity = severity;
        }

        public Severity Severity { get; private set; }

        public string ModuleName { get; set; }

        public int MainModuleNumber { get; set; }

        public int SubModuleNumber { get; set; }

        public int MessageCode { get; set; }

        public DialogFormat DialogFormat { get; set; }

        /// <summary>
        /// Closes the innermost open context.
        /// </summary>
        public static void RemoveContext()
        {
            if (OpenContexts.Count > 0)
            {
                OpenContexts.RemoveAt(OpenContexts.Count - 1);
            }
        }

        /// <summary>
        /// Submits the message to the log.
        /// </summary>
        public ISubmittedMessage Submit()
        {
            var message = new SubmittedMessage(this.Severity, this.BuildText(), OpenContexts.Count);
            if (message.HasErrors)
            {
                OpenContexts.ForEach(context => context.HasErrors = true);
            }

            MessageLog.Add(message);
            return message;
        }

        /// <summary>
        /// Submits the message and opens a context under it, until <see cref="RemoveContext"/>.
        /// </summary>
        public ISubmittedMessage SubmitWithContext()
        {
            return this.SubmitWithContext(true);
        }

        /// <summary>
        /// Submits the message and opens a context under it, until <see cref="RemoveContext"/>.
        /// </summary>
        /// <param name="expanded">Whether the builder shows the context expanded; it has no effect here.</param>
        public ISubmittedMessage SubmitWithContext(bool expanded)
        {
            var message = (SubmittedMessage)this.Submit();
            OpenContexts.Add(message);
            return message;
        }

        protected void AddParameter(object parameter)
        {
            this.parameters.Add(parameter);
        }

        private string BuildText()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0} {1} {2}-{3}-{4} {5}{6}",
                SeverityName(this.Severity),
                this.ModuleName,
                this.MainModuleNumber,
                this.SubModuleNumber,
                this.MessageCode,
                this.GetType().Name,
                this.parameters.Count == 0 ? string.Empty : ": " + string.Join(", ", this.parameters.Select(item => Convert.ToString(item, CultureInfo.InvariantCulture))));
        }

        private static string SeverityName(Severity severity)
        {
            switch (severity)
            {
                case Severity.Info: return "Info";
                case Severity.Warning: return "Warning";
                case Severity.Error: return "Error";
                case Severity.ApplicationError: return "ApplicationError";
                default: return "Fatal";
            }
        }
    }

    /// <summary>
    /// A message in the log.
    /// </summary>
    internal class SubmittedMessage : ISubmittedMessage
    {
        public SubmittedMessage(Severity severity, string messageText, int depth)
        {
            this.Severity = severity;
            this.MessageText = messageText;
            this.Depth = depth;
            this.HasErrors = severity == Severity.Error || severity == Severity.ApplicationError || severity == Severity.Fatal;
        }

        public Severity Severity { get; private set; }

        public string MessageText { get; private set; }

        public bool HasErrors { get; set; }

        public int Depth { get; private set; }
    }
}
