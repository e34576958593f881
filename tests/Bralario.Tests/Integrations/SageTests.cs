using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Bralario.Connect.OnPremise;
using Bralario.Data.QBO.Abstract;
using Bralario.Data.QBO.Concrete;
using Bralario.Data.QBO.Entities;
using Bralario.Tests.Connector;
using BralarioRequests;
using SynergyBroker;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// The broker stand-in on port 18760 (BROKER_URL, which SageProvider reads) and the connector
    /// (005) serving the demo company for it, as ConnectorKit starts them, once for the class.
    /// </summary>
    public sealed class SageConnection : IDisposable
    {
        private readonly BrokerServer broker = new BrokerServer(18760);
        private readonly string dir;
        private readonly RunningConnector connector;

        public SageConnection()
        {
            broker.Start();
            dir = ConnectorKit.Install(new Dictionary<string, string> { { "BROKER_URL", broker.Url }, { "Guid", ConnectorKit.Identifier } });
            connector = ConnectorKit.StartService(dir);
        }

        public void Dispose()
        {
            connector.Stop();
            connector.Dispose();
            broker.Stop();
            ConnectorKit.Uninstall(dir);
        }
    }

    /// <summary>
    /// 014's SageProvider, the cloud side of the accounts connector: end to end through the broker
    /// and the connector to the demo company. The user's stored profile names the connection.
    /// </summary>
    public class SageTests : IClassFixture<SageConnection>
    {
        private static ISageProvider Provider()
        {
            var profile = new RestProfile { ConnectionGuid = Guid.Parse(ConnectorKit.Identifier.ToUpper()), ReceivedCompanyName = "Demo Trading Ltd" };
            var sage = IntegKit.Db<ISageProvider>(out var user, 3, profile);
            sage.InitialiseUser(user);
            return sage;
        }

        /// <summary>
        /// Job: once the user is set, as the connect services do before reading, the company's
        /// customers, suppliers (as contacts), accounts, tax codes and invoices come back from the
        /// connection the stored profile names; the bank and income accounts are picked by type.
        /// </summary>
        [Fact]
        public void Fetch_ReadsTheCompanyThroughTheStoredConnection()
        {
            var sage = Provider();

            Assert.Contains(sage.FetchAllCustomers(), c => c.QboId == "ACME01" && c.SynergyUniqueId == "C-1001");
            Assert.Equal("S-2001", sage.FetchAllSuppliers().Single(s => s.QboId == "PRINT01").SynergyUniqueId);
            Assert.Equal("1200", sage.GetPaymentAccount());
            Assert.Equal("4000", sage.GetAccountCode());
            Assert.Equal(3, sage.FetchAllTaxCodes().Count);
            Assert.Contains(sage.FetchAllPaymentMethods(), m => m.Name == "BACS");
            var invoice = sage.FetchInvoicesFromDateRange(new DateTime(2024, 1, 1), new DateTime(2024, 6, 30)).Single();
            Assert.Equal(new object[] { "INV-0001", 1200m }, new object[] { invoice.InvoiceNumber, invoice.InvoiceTotal });
            Assert.Equal(120m, sage.FetchCreditsFromDate(new DateTime(2024, 1, 1)).Single(c => c.InvoiceDate < new DateTime(2024, 7, 1)).InvoiceTotal);
        }

        /// <summary>
        /// Job: a connection whose connector cannot open its company: the reads fail with the
        /// connector's error instead of coming back empty.
        /// </summary>
        [Fact]
        public void Fetch_WhenTheConnectorCannotOpenTheCompany_FailsWithItsError()
        {
            var id = Guid.NewGuid().ToString();
            var sage = IntegKit.Db<ISageProvider>(out var user, 3, new RestProfile { ConnectionGuid = Guid.Parse(id) });
            sage.InitialiseUser(user);
            var agent = new AgentUtils("http://127.0.0.1:18760/");
            var handler = new SageHandler("Accounts", "manager", "letmein", Path.Combine(Path.GetTempPath(), "no-such-company"), SageVersion.SV_26);
            Action answerOne = () => { var request = agent.PullRequest(id); while (request.Payload == null) { Thread.Sleep(50); request = agent.PullRequest(id); } handler.DealWithRequest(id, agent, request); };

            Task.Run(answerOne);
            Assert.Contains("no-such-company", Assert.Throws<Exception>(() => sage.FetchAllCustomers()).Message);
            Task.Run(answerOne);
            Assert.Contains("no-such-company", Assert.Throws<Exception>(() => sage.FetchInvoicesFromDate(new DateTime(2024, 1, 1))).Message);
        }

        /// <summary>
        /// Job: a new contact is pushed and cached once; an invoice and a credit whose contact has
        /// no company id are sent with the cached customer of the same practice id and are then
        /// read back from the company. A contact the company does not know stops the push before
        /// anything is sent.
        /// </summary>
        [Fact]
        public void Push_SendsContactsAndInvoicesWithTheCompanysIds()
        {
            var sage = Provider();
            var id = "C-" + Guid.NewGuid().ToString("N").Substring(0, 6);

            var contact = sage.AddCustomers(new List<StdConnectContact> { new StdConnectContact { DisplayName = "Pier Studio " + id, FirstName = "Pat", LastName = "Ng", SynergyUniqueId = id } }).Single();
            Assert.False(string.IsNullOrEmpty(contact.QboId));
            Assert.Single(sage.FetchAllCustomers(), c => c.SynergyUniqueId == id);

            var invoice = new StdConnectInvoice { Contact = new StdConnectContact { SynergyUniqueId = id }, InvoiceNumber = "INV-" + id, InvoiceDate = new DateTime(2024, 7, 1) };
            invoice.InvoiceLines.Add(new StdConnectInvoiceLineItem { Name = "Fees", Qty = 1, UnitPrice = 80, NetAmount = 80, SynergyTaxAmount = 16, TotalAmount = 96 });
            Assert.False(string.IsNullOrEmpty(sage.AddInvoice(invoice).QboId));
            Assert.Equal(contact.QboId, invoice.Contact.QboId);
            var credit = new StdConnectCredit { Contact = new StdConnectContact { SynergyUniqueId = id }, InvoiceNumber = "CN-" + id, InvoiceDate = new DateTime(2024, 7, 2) };
            credit.InvoiceLines.Add(new StdConnectInvoiceLineItem { Name = "Refund", Qty = 1, UnitPrice = 10, NetAmount = 10, SynergyTaxAmount = 2, TotalAmount = 12 });
            sage.AddCredits(new List<StdConnectCredit> { credit });

            var fresh = Provider();
            Assert.Contains(fresh.FetchInvoicesFromDate(new DateTime(2024, 7, 1)), i => i.InvoiceNumber == "INV-" + id && i.InvoiceTotal == 96m);
            Assert.Contains(fresh.FetchCreditsFromDate(new DateTime(2024, 7, 1)), c => c.InvoiceNumber == "CN-" + id && c.InvoiceTotal == 12m);

            var stranger = new StdConnectInvoice { Contact = new StdConnectContact { SynergyUniqueId = "C-none" }, InvoiceNumber = "INV-X-" + id };
            Assert.Contains("Invalid contact", Assert.Throws<Exception>(() => fresh.AddInvoice(stranger)).Message);
            Assert.DoesNotContain(fresh.FetchInvoicesFromDate(new DateTime(2024, 1, 1)), i => i.InvoiceNumber == stranger.InvoiceNumber);
        }
    }
}
