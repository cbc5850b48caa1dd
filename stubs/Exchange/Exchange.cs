// Stands in for Exchange Server's transport API (Microsoft.Exchange.Data.Transport.dll and
// Microsoft.Exchange.Data.Common.dll), which ships only with Exchange Server. It holds just the
// members the agent calls; a MailItem is parsed from an RFC 822 message stream with MimeKit.
using System;
using System.IO;

namespace Microsoft.Exchange.Data.Mime
{
    public class MimeNode
    {
        public MimeNode FirstChild { get; internal set; }
        public MimeNode NextSibling { get; internal set; }
    }

    public class MimePart : MimeNode
    {
        public string ContentType { get; }

        internal MimePart(MimeKit.MimeEntity entity)
        {
            ContentType = entity.ContentType.MimeType;
            MimeNode last = null;
            if (entity is MimeKit.Multipart multipart)
                foreach (MimeKit.MimeEntity child in multipart)
                {
                    MimePart part = new MimePart(child);
                    if (last == null)
                        FirstChild = part;
                    else
                        last.NextSibling = part;
                    last = part;
                }
        }
    }
}

namespace Microsoft.Exchange.Data.Transport.Email
{
    public class EmailMessage
    {
        public string Subject { get; }
        public Microsoft.Exchange.Data.Mime.MimePart RootPart { get; }

        internal EmailMessage(MimeKit.MimeMessage message)
        {
            Subject = message.Subject ?? "";
            RootPart = new Microsoft.Exchange.Data.Mime.MimePart(message.Body);
        }
    }
}

namespace Microsoft.Exchange.Data.Transport
{
    /// <summary>
    /// This stub's SmtpServer is empty. The real SmtpServer exposes details of the server, such as
    /// its name and address book, which CreateAgent ignores here in any case.
    /// </summary>
    public class SmtpServer
    {
    }

    public class MailItem
    {
        public Email.EmailMessage Message { get; }

        /// <summary>
        /// Exchange hands the agent a ready MailItem and offers no public constructor like this
        /// one.
        /// </summary>
        public MailItem(Stream stream)
        {
            Message = new Email.EmailMessage(MimeKit.MimeMessage.Load(stream));
        }
    }
}

namespace Microsoft.Exchange.Data.Transport.Routing
{
    public class SubmittedMessageEventSource
    {
    }

    public class QueuedMessageEventArgs : EventArgs
    {
        public MailItem MailItem { get; }

        public QueuedMessageEventArgs(MailItem mailItem)
        {
            MailItem = mailItem;
        }
    }

    public delegate void SubmittedMessageEventHandler(SubmittedMessageEventSource source, QueuedMessageEventArgs e);

    public abstract class RoutingAgent
    {
        // A field rather than an event, so the host's part (example/, tests) can raise it.
        public SubmittedMessageEventHandler OnSubmittedMessage;

        public virtual void Dispose()
        {
        }
    }

    public abstract class RoutingAgentFactory
    {
        public abstract RoutingAgent CreateAgent(SmtpServer server);

        public virtual void Dispose()
        {
        }
    }
}
