/*
 * Tests that a failure to reach the company comes back to the cloud side as an answer. The first
 * starts the installed connector as its own process with a wrong password and asks through the
 * broker, as the cloud side would. The second calls SageHandler.DealWithRequest directly on one
 * request that the agent has pulled. Company info answers carry the error in Error, while a
 * contacts read carries it as a validation error on a contact.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bralario.Connect.DTOs;
using Bralario.Connect.OnPremise;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using BralarioRequests;
using SynergyBrokerDTOs;
using Xunit;

namespace Bralario.Tests.Connector
{
    public class ErrorAnswerTests
    {
        /// <summary>
        /// Job 3: with credentials the company refuses, a company info request comes back as the
        /// handler's error entry, a contacts request as a contact carrying the error, and the
        /// service keeps polling.
        /// </summary>
        [Fact]
        public void ServiceRun_WithBadCredentials_AnswersWithTheErrorAndKeepsPolling()
        {
            var broker = ConnectorKit.StartBroker();
            // BROKER_URL points the copied connector at this broker, and Guid matches the
            // Identifier that Ask posts under, so the run picks up these requests.
            var dir = ConnectorKit.Install(new Dictionary<string, string> { { "BROKER_URL", broker.Url }, { "Guid", ConnectorKit.Identifier }, { "PASSWORD", "wrong" } });
            using (var connector = ConnectorKit.StartService(dir))
            {
                try
                {
                    // Single also checks that exactly one error entry is sent, not an empty list.
                    var info = ConnectorKit.Ask<StdConnectCompanyInfo>(broker, SageRequestedData.GetSageCompanyInfo).Single();
                    Assert.Contains("Could not connect", info.Error);
                    Assert.Contains("Could not connect", ConnectorKit.Ask<StdConnectContact>(broker, SageRequestedData.GetSageCustomers).Single().ValidationErrors.First().Message);
                    // A second company info answer, after the contacts request, shows that the run
                    // is still polling after two failures.
                    Assert.Contains("Could not connect", ConnectorKit.Ask<StdConnectCompanyInfo>(broker, SageRequestedData.GetSageCompanyInfo).Single().Error);
                    // Printed is the failure message, so a run that does not stop shows its
                    // output.
                    Assert.True(connector.Stop(), connector.Printed);
                }
                finally
                {
                    broker.Stop();
                    ConnectorKit.Uninstall(dir);
                }
            }
        }

        /// <summary>
        /// An unknown company path: the handler posts the error entry for company info, and for a
        /// create request an empty list (nothing was created).
        /// </summary>
        [Fact]
        public void DealWithRequest_ForAnUnknownCompanyPath_PostsTheErrorAnswer()
        {
            var broker = ConnectorKit.StartBroker();
            try
            {
                // The folder is looked for under the temp path and is never created, so the
                // connection must fail.
                var handler = new SageHandler("Accounts", "manager", "letmein", Path.Combine(Path.GetTempPath(), "no-such-company"), SageVersion.SV_26);
                var sender = new SenderUtils(broker.Url);
                var agent = new AgentUtils(broker.Url);

                var asked = sender.PostRequest(ConnectorKit.Identifier, new SageRequest { RequestedData = SageRequestedData.GetSageCompanyInfo }.ToJson());
                // DealWithRequest handles just the one request that was pulled, so the test drives
                // each step itself without a polling loop.
                handler.DealWithRequest(ConnectorKit.Identifier, agent, agent.PullRequest(ConnectorKit.Identifier));
                var info = sender.PullResponseList<StdConnectCompanyInfo>(ConnectorKit.Identifier, asked.OriginalRequestId).Single();
                Assert.Contains("no-such-company", info.Error);

                var payload = new List<StdConnectContact> { new StdConnectContact { DisplayName = "Nobody" } }.ToJson();
                asked = sender.PostRequest(ConnectorKit.Identifier, new SageRequest { RequestedData = SageRequestedData.SendCustomer, AdditionalRequestPayload = payload }.ToJson());
                handler.DealWithRequest(ConnectorKit.Identifier, agent, agent.PullRequest(ConnectorKit.Identifier));
                // For a create request the error gives an empty list, so nothing is reported as
                // created.
                Assert.Empty(sender.PullResponseList<StdConnectContact>(ConnectorKit.Identifier, asked.OriginalRequestId));
            }
            finally
            {
                broker.Stop();
            }
        }
    }
}
