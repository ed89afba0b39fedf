// Stand-in for the VideoOS.Platform SDK's messaging types: messages, filters, message ids and the
// data that playback messages carry.
namespace VideoOS.Platform.Messaging
{
    public delegate object MessageReceiver(Message message, FQID destination, FQID sender);

    public class Message
    {
        public Message(string messageId)
        {
            MessageId = messageId;
        }

        public string MessageId { get; }
        public object Data { get; set; }
    }

    public abstract class MessageFilter
    {
        internal abstract bool Matches(Message message);
    }

    public class MessageIdFilter : MessageFilter
    {
        private readonly string messageId;

        public MessageIdFilter(string messageId)
        {
            this.messageId = messageId;
        }

        internal override bool Matches(Message message) => message.MessageId == messageId;
    }

    /// <summary>
    /// This host has a single playback controller, so a filter for any controller matches its
    /// messages by id alone.
    /// </summary>
    public class PlaybackControllerFilter : MessageIdFilter
    {
        public PlaybackControllerFilter(string messageId, FQID playbackController) : base(messageId)
        {
        }
    }

    public static class MessageId
    {
        public static class System
        {
            public const string LicenseChangedIndication = "System.LicenseChangedIndication";
            public const string ModeChangedIndication = "System.ModeChangedIndication";
        }

        public static class SmartClient
        {
            public const string PlaybackTimeIndication = "SmartClient.PlaybackTimeIndication";
            public const string PlaybackCommand = "SmartClient.PlaybackCommand";
        }
    }

    public class PlaybackCommandData
    {
        public const string Begin = "Begin";
        public const string End = "End";
        public const string PreviousSequence = "PreviousSequence";
        public const string NextSequence = "NextSequence";
        public const string Previous = "Previous";
        public const string Next = "Next";

        public string Command { get; set; }
    }

    /// <summary>A viewer's digital zoom: the visible rectangle within a reference size.</summary>
    public struct PTZRectangleCommandData
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
        public double RefWidth { get; set; }
        public double RefHeight { get; set; }
    }
}
