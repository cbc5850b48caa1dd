// Does Exchange Server's part, and no more: loads the agent factory, asks it for an agent and
// submits each message file named on the command line to the agent's OnSubmittedMessage.
using System;
using System.IO;
using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;
using TransportAgent;

MWTransportAgentFactory factory = new MWTransportAgentFactory();
RoutingAgent agent = factory.CreateAgent(new SmtpServer());
foreach (string fileName in args)
{
    MailItem mailItem;
    using (FileStream stream = File.OpenRead(fileName))
        mailItem = new MailItem(stream);
    agent.OnSubmittedMessage(new SubmittedMessageEventSource(), new QueuedMessageEventArgs(mailItem));
    Console.WriteLine($"{fileName}: scanned \"{mailItem.Message.Subject}\"");
}
agent.Dispose();
factory.Dispose();
