/*
 * Runs the agent and its helper classes on MIME messages built in memory. ProbeMessageObject
 * subclasses CMessageObject only to read its text and HTML part references and to set its MSX file
 * record. The tests cover GetSubject's size query and bounded copy, the body part search, repeated
 * Dispose, and the path from the factory through the agent to the scanner.
 */
using System.IO;
using System.Text;
using Brametro;
using Microsoft.Exchange.Data.Mime;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using TransportAgent;
using Xunit;

public class TransportAgentTests
{
    class ProbeMessageObject : CMessageObject
    {
        public MimePart Text => rfTextBodyMimePart;
        public MimePart Html => rfHtmlBodyMimePart;
        public MailFileInfo MSXFile { set => lpMSXFileObj = value; }
    }

    /// <summary>
    /// The attachment is also text/plain but comes after the multipart/alternative part, so the
    /// text part that is expected is the nested one. The upper-case TEXT/HTML part must still be
    /// taken as the HTML body.
    /// </summary>
    const string Alternative = "Subject: Hello world\r\nMIME-Version: 1.0\r\n" +
        "Content-Type: multipart/mixed; boundary=m\r\n\r\n--m\r\n" +
        "Content-Type: multipart/alternative; boundary=a\r\n\r\n--a\r\n" +
        "Content-Type: text/plain\r\n\r\nbody\r\n--a\r\n" +
        "Content-Type: TEXT/HTML\r\n\r\n<p>body</p>\r\n--a--\r\n--m\r\n" +
        "Content-Type: text/plain; name=notes.txt\r\n\r\nnotes\r\n--m--\r\n";

    static MailItem Mail(string text) => new MailItem(new MemoryStream(Encoding.ASCII.GetBytes(text)));

    [Fact]
    public unsafe void SubjectTwoCallsQueryThenCopyBoundedAndTerminated()
    {
        CMessageObject message = new CMessageObject { rfMyMailItem = Mail(Alternative) };
        // With a null buffer the call only reports the size needed. "Hello world" has 11
        // characters plus the terminator, giving 12.
        Assert.Equal(12, message.GetSubject(null, 0));
        sbyte* buffer = stackalloc sbyte[8];
        for (int i = 0; i < 8; i++)
            buffer[i] = 0x7F;
        // A 6-byte buffer gets "Hello" and a terminator, and the return value is still the full
        // 12. The 0x7F fill shows that nothing is written from byte 6 onward.
        Assert.Equal(12, message.GetSubject(buffer, 6));
        Assert.Equal("Hello", new string(buffer));
        Assert.Equal(0x7F, buffer[6]);

        message.rfMyMailItem = Mail("From: a@b.c\r\n\r\nbody\r\n");
        // A message with no Subject header has an empty subject, so it needs only the terminator.
        // The size is 1, and a 1-byte buffer receives just the 0.
        Assert.Equal(1, message.GetSubject(null, 0));
        Assert.Equal(1, message.GetSubject(buffer, 1));
        Assert.Equal(0, buffer[0]);
    }

    [Fact]
    public void ScannerReadsSubjectAndFindsFirstTextAndHtmlParts()
    {
        ProbeMessageObject message = new ProbeMessageObject { rfMyMailItem = Mail(Alternative) };
        CVirusScanner scanner = new CVirusScanner { pMailObj = message };
        scanner.GetSubject();
        scanner.GetBody();
        // RootPart is the mixed part, its first child is the alternative part, and that part's
        // first child is the text/plain body.
        Assert.Same(message.rfMyMailItem.Message.RootPart.FirstChild.FirstChild, message.Text);
        Assert.Same(message.Text.NextSibling, message.Html);

        message.rfMyMailItem = Mail("Content-Type: image/png\r\n\r\nAAAA\r\n");
        // A lone image part has no text or HTML body, so the search returns 0 and sets both
        // references to null.
        Assert.Equal(0, message.GetBodyOfTheMessage());
        Assert.Null(message.Text);
        Assert.Null(message.Html);
    }

    [Fact]
    public void SecondDisposeOfMessageObjectAndWrapperIsHarmless()
    {
        MailFileInfo record = new MailFileInfo();
        record.SetFileName("in.msx");
        ProbeMessageObject message = new ProbeMessageObject { MSXFile = record };
        message.Dispose();
        // Disposing the message object clears its MSX file record, which empties the name. The
        // second Dispose must not throw.
        Assert.Equal("", record.szFileName);
        message.Dispose();

        CWrapperVirusScanner wrapper = new CWrapperVirusScanner();
        wrapper.ScanMessage(Mail(Alternative));
        wrapper.Dispose();
        wrapper.Dispose();
    }

    [Fact]
    public void FactoryAgentScansEverySubmittedMessage()
    {
        MWTransportAgentFactory factory = new MWTransportAgentFactory();
        RoutingAgent agent = factory.CreateAgent(new SmtpServer());
        Assert.IsType<MWTransportAgent>(agent);
        foreach (string text in new[] { Alternative, "From: a@b.c\r\n\r\nbody\r\n" })
            agent.OnSubmittedMessage(new SubmittedMessageEventSource(), new QueuedMessageEventArgs(Mail(text)));
        // The agent and the factory are each disposed twice, to check that a repeated Dispose does
        // not throw.
        agent.Dispose();
        agent.Dispose();
        factory.Dispose();
        factory.Dispose();
    }
}
