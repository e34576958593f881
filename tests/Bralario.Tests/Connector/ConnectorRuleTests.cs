/*
 * Tests of the rules that the cloud side, the broker and the connector share. Request kinds must
 * survive the JSON round trip and Sage versions must read back from their saved text. Long answers
 * must travel through the broker as pages: each paging test starts its own broker, lets an
 * AgentUtils answer what a SenderUtils asked, and stops the broker in finally. The proxy tests run
 * SageOnPremiseProxy against a private copy of the demo company's data file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Bralario.Connect.DTOs;
using Bralario.Connect.OnPremise;
using Bralario.Data.QBO.Entities;
using Bralario.Infrastructure;
using BralarioRequests;
using Xunit;

namespace Bralario.Tests.Connector
{
    public class ConnectorRuleTests
    {
        /// <summary>
        /// Each request the cloud side sends arrives, after the JSON round trip, as the value the
        /// connector's switch has a case for.
        /// </summary>
        [Theory]
        [InlineData(SageRequestedData.GetSageCustomers, "StdConnectContact")]
        [InlineData(SageRequestedData.GetSageVendors, "StdConnectSuppliers")]
        [InlineData(SageRequestedData.GetSageCustomerInvoice, "StdConnectInvoice")]
        [InlineData(SageRequestedData.GetSageCustomerPayment, "StdConnectPayment")]
        [InlineData(SageRequestedData.GetSageCustomerCredit, "StdConnectCredits")]
        [InlineData(SageRequestedData.GetSageItems, "StdConnectItems")]
        [InlineData(SageRequestedData.GetSageTaxCodes, "StdConnectTaxCodes")]
        [InlineData(SageRequestedData.GetSageTaxRates, "StdConnectTaxRates")]
        [InlineData(SageRequestedData.GetSageAccounts, "StdConnectAccounts")]
        [InlineData(SageRequestedData.GetSagePaymentMethods, "StdConnectPaymentMethods")]
        [InlineData(SageRequestedData.GetSageCompanyInfo, "StdConnectCompanyInfo")]
        [InlineData(SageRequestedData.SendCustomer, "CreateStdConnectContacts")]
        [InlineData(SageRequestedData.SendVendor, "CreateStdConnectSuppliers")]
        [InlineData(SageRequestedData.SendCustomerInvoice, "CreateStdConnectInvoices")]
        [InlineData(SageRequestedData.SendCustomerCredit, "CreateStdConnectCredits")]
        [InlineData(SageRequestedData.SendSageBill, "CreateStdConnectBills")]
        public void CloudRequest_ReachesTheConnectorsCase(SageRequestedData sent, string connectorName)
        {
            // The value goes through ToJson and FromJson as it would between the cloud sender and
            // the connector, so a lost or renamed member shows up here rather than in a live run.
            var received = new SageRequest { RequestedData = sent }.ToJson().FromJson<SageRequest>().RequestedData;

            // Enum.Parse throws on a name that is not a member, so a case name removed from the
            // enum fails this test too, not only a mismatched value.
            Assert.Equal((SageRequestedData)Enum.Parse(typeof(SageRequestedData), connectorName), received);
        }

        [Fact]
        public void RequestedData_HasOneValuePerKind()
        {
            // Distinct over the underlying ints counts names that share a value only once, so 17
            // counts kinds rather than names; adding a kind, or letting two paired names drift
            // apart, changes the count.
            Assert.Equal(17, Enum.GetValues(typeof(SageRequestedData)).Cast<int>().Distinct().Count());
        }

        [Theory]
        [InlineData(SageVersion.SV_24)]
        [InlineData(SageVersion.SV_25)]
        [InlineData(SageVersion.SV_26)]
        [InlineData(SageVersion.SV_27)]
        [InlineData(SageVersion.SV_28)]
        [InlineData(SageVersion.SV_29)]
        public void SavedSageVersion_ReadsBack(SageVersion version)
        {
            // GetSageVersion gives the text that is saved and ParseSageVersion reads it back, so
            // each listed version must map to text that parses to itself.
            Assert.Equal(version, ConnectWindowsService.ParseSageVersion(ConnectWindowsService.GetSageVersion(version)));
        }

        [Fact]
        public void ParseSageVersion_RefusesAnUnknownVersion()
        {
            // Assert.Throws requires exactly Exception, not a subclass, so a change to a more
            // specific exception type fails here.
            Assert.Throws<Exception>(() => ConnectWindowsService.ParseSageVersion("23"));
        }

        /// <summary>
        /// 4500 elements go out as pages of 2000, 2000 and 500; the sender reads on to the last page.
        /// </summary>
        [Fact]
        public void PostResponseList_PagesALongListAndTheSenderGathersEveryPage()
        {
            // A new broker on a free port per test keeps queues from different tests apart.
            var broker = ConnectorKit.StartBroker();
            try
            {
                var sender = new SenderUtils(broker.Url);
                var agent = new AgentUtils(broker.Url);
                // The request is posted first so that the agent's PullRequest has something to
                // take, and its OriginalRequestId keys every response page.
                var asked = sender.PostRequest("paging", "{}");
                agent.PostResponseList("paging", agent.PullRequest("paging").OriginalRequestId, Enumerable.Range(0, 4500).ToList());

                // PullResponse takes just one page, so IsLastPage false is what tells the sender
                // that more pages follow.
                var first = sender.PullResponse("paging", asked.OriginalRequestId);
                Assert.False(first.IsLastPage);
                Assert.Equal(2000, first.Payload.FromJson<List<int>>().Count);
                var rest = sender.PullResponseList<int>("paging", asked.OriginalRequestId);
                // PullResponseList carries on after the page already taken, so 2000 through 4499
                // (2500 values) come back, not the first page again.
                Assert.Equal(Enumerable.Range(2000, 2500), rest);
            }
            finally
            {
                broker.Stop();
            }
        }

        /// <summary>
        /// A page that comes late, after the sender has taken the first, is waited for; the pages
        /// already taken are kept.
        /// </summary>
        [Fact]
        public void PullResponseList_WaitsForALatePageAndKeepsThePagesTaken()
        {
            var broker = ConnectorKit.StartBroker();
            try
            {
                var sender = new SenderUtils(broker.Url);
                var agent = new AgentUtils(broker.Url);
                var asked = sender.PostRequest("late", "{}");
                var id = agent.PullRequest("late").OriginalRequestId;
                // false marks this page as not the last, so the sender has to wait for another.
                agent.PostResponse("late", id, "[0,1]", false);
                var last = System.Threading.Tasks.Task.Run(() =>
                {
                    // Three seconds makes the final page arrive while the sender is already
                    // pulling.
                    System.Threading.Thread.Sleep(3000);
                    agent.PostResponse("late", id, "[2,3]", true);
                });

                // The result 0, 1, 2, 3 shows both pages joined in order, and that the first page
                // was kept while the sender waited.
                Assert.Equal(Enumerable.Range(0, 4), sender.PullResponseList<int>("late", asked.OriginalRequestId));
                // Waiting on the task brings up any exception from the late post.
                last.Wait();
            }
            finally
            {
                broker.Stop();
            }
        }

        /// <summary>
        /// An empty answer is still sent as one last page, so the sender gets an empty list, not null.
        /// </summary>
        [Fact]
        public void PostResponseList_SendsAnEmptyAnswerAsOneLastPage()
        {
            var broker = ConnectorKit.StartBroker();
            try
            {
                var sender = new SenderUtils(broker.Url);
                var agent = new AgentUtils(broker.Url);
                var asked = sender.PostRequest("empty", "{}");
                agent.PostResponseList("empty", agent.PullRequest("empty").OriginalRequestId, new List<int>());

                // Assert.Empty fails on null as well, so this also proves that a list arrives.
                Assert.Empty(sender.PullResponseList<int>("empty", asked.OriginalRequestId));
            }
            finally
            {
                broker.Stop();
            }
        }

        [Fact]
        public void CreateContact_GivesEachNewCustomerItsOwnAccountReference()
        {
            using (var proxy = ConnectDemoCompany())
            {
                var first = new StdConnectContact { DisplayName = "Acme Architects" };
                var second = new StdConnectContact { DisplayName = "Acme-Architects Two" };
                proxy.CreateContact(first);
                proxy.CreateContact(second);

                // Both names reduce to the same ACMEAR stem, so only the numeric suffix keeps the
                // two new accounts apart.
                Assert.Equal("ACMEAR01", first.QboId);
                Assert.Equal("ACMEAR02", second.QboId);
                // A contact that arrives with its reference already set to ACME01 must be refused
                // with a plain Exception.
                Assert.Throws<Exception>(() => proxy.CreateContact(new StdConnectContact { QboId = "ACME01", DisplayName = "Again" }));
            }
        }

        [Fact]
        public void GetInvoices_KeepsToTheDateRangeAndLeavesCreditsOut()
        {
            using (var proxy = ConnectDemoCompany())
            {
                // With no bounds, the demo data yields one invoice; a start of 2 March or an end
                // of 29 February 2024 excludes it, which places it between those dates.
                Assert.Single(proxy.GetInvoices(null, null));
                Assert.Empty(proxy.GetInvoices(new DateTime(2024, 3, 2), null));
                Assert.Empty(proxy.GetInvoices(null, new DateTime(2024, 2, 29)));
                // The credit from 2 March onward comes from GetCredits but not from GetInvoices
                // over the same range, so credits are not counted as invoices.
                Assert.Single(proxy.GetCredits(new DateTime(2024, 3, 2), null));
            }
        }

        private static SageOnPremiseProxy ConnectDemoCompany()
        {
            // A fresh folder holding only sdodata.json lets CreateContact write without changing
            // the shared demo file or another test's data.
            var company = Path.Combine(Path.GetTempPath(), "conn-company-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(company);
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Accounts", "Demo", "ACCDATA", "sdodata.json"), Path.Combine(company, "sdodata.json"));
            var proxy = new SageOnPremiseProxy();
            proxy.Connect(company, "manager", "letmein", SageVersion.SV_26);
            return proxy;
        }
    }
}
