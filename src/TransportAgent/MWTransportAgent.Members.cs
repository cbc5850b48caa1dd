using Microsoft.Exchange.Data.Transport;
using Microsoft.Exchange.Data.Transport.Routing;

namespace TransportAgent
{
    public partial class MWTransportAgent
    {
        public MWTransportAgent()
        {
            OnSubmittedMessage += SubmittedMessageHandler;
        }

        /// <summary>
        /// Scans each submitted message with its own wrapper, released once the scan is done.
        /// </summary>
        private void SubmittedMessageHandler(SubmittedMessageEventSource source, QueuedMessageEventArgs e)
        {
            using (CWrapperVirusScanner scanner = new CWrapperVirusScanner())
            {
                scanner.ScanMessage(e.MailItem);
            }
        }

        private void CleanupHelper()
        {
            Cleanup();
        }

        /// <summary>
        /// The agent owns nothing, so there is nothing to release.
        /// </summary>
        private void Cleanup()
        {
        }
    }

    public partial class MWTransportAgentFactory
    {
        public override RoutingAgent CreateAgent(SmtpServer server)
        {
            return new MWTransportAgent();
        }

        /// <summary>
        /// The factory owns nothing, so there is nothing to release.
        /// </summary>
        private void Cleanup()
        {
        }
    }
}
