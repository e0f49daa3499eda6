using System;

namespace CalsaVel.Support
{
    /// <summary>
    /// Subject and body of a message, whether it was sent, and the bo id of the message template
    /// it was created from. Subject and body start as empty strings.
    /// </summary>
    [Serializable]
    public class MessageContainer
    {
        private string _subject = string.Empty;
        private string _body = string.Empty;

        public string subject
        {
            get { return _subject; }
            set { _subject = value; }
        }

        public string body
        {
            get { return _body; }
            set { _body = value; }
        }

        public bool messageSent { get; set; }

        public string createdByTemplate { get; set; }
    }
}
