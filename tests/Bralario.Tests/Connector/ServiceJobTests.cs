/*
 * Runs the installed connector as a service against a test broker and the demo company, asking
 * each request kind in turn through ConnectorKit.Ask. Later asks depend on earlier ones: the
 * contact created here is reused for the invoice and the credit, and the supplier for the bill.
 * Each created record is then looked for in a fresh list, so the order of the steps matters. The
 * service must stop cleanly with exit code 0, and the broker and the install are removed whatever
 * happens.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Bralario.Connect.DTOs;
using Bralario.Data.QBO.Entities;
using Xunit;

namespace Bralario.Tests.Connector
{
    public class ServiceJobTests
    {
        /// <summary>
        /// Job 2: the service run polls the broker named in its settings and answers every kind of
        /// request from the company's data; what the create kinds send is stored and listed later.
        /// </summary>
        [Fact]
        public void ServiceRun_AnswersEveryKindFromTheCompanyAndStoresWhatItIsSent()
        {
            var broker = ConnectorKit.StartBroker();
            // The settings name this broker and the connector identifier that the asks are sent
            // to.
            var dir = ConnectorKit.Install(new Dictionary<string, string> { { "BROKER_URL", broker.Url }, { "Guid", ConnectorKit.Identifier } });
            using (var connector = ConnectorKit.StartService(dir))
            {
                try
                {
                    Assert.Equal("Demo Trading Ltd", ConnectorKit.Ask<StdConnectCompanyInfo>(broker, SageRequestedData.GetSageCompanyInfo).Single().CompanyName);
                    // The demo customer must bring back its SynergyUniqueId as well as its account
                    // reference.
                    Assert.Contains(ConnectorKit.Ask<StdConnectContact>(broker, SageRequestedData.GetSageCustomers), c => c.QboId == "ACME01" && c.LastName == "Smith" && c.SynergyUniqueId == "C-1001");
                    Assert.Contains(ConnectorKit.Ask<StdConnectSupplier>(broker, SageRequestedData.GetSageVendors), s => s.QboId == "PRINT01");
                    // The bounds cover all of 2024, and exactly one demo invoice falls within
                    // them.
                    var invoice = ConnectorKit.Ask<StdConnectInvoice>(broker, SageRequestedData.GetSageCustomerInvoice, null, new DateTime(2024, 1, 1), new DateTime(2024, 12, 31)).Single();
                    Assert.Equal(1200m, invoice.InvoiceTotal);
                    Assert.Equal("INV-0001", invoice.InvoiceNumber);
                    // The demo payment is linked to invoice id 1.
                    Assert.Equal("1", ConnectorKit.Ask<StdConnectPayment>(broker, SageRequestedData.GetSageCustomerPayment, null, new DateTime(2024, 1, 1)).Single().QboInvoiceId);
                    Assert.Equal(120m, ConnectorKit.Ask<StdConnectCredit>(broker, SageRequestedData.GetSageCustomerCredit, null, new DateTime(2024, 1, 1)).Single().InvoiceTotal);
                    // The demo data holds 3 tax codes and 6 tax rates.
                    Assert.Equal(3, ConnectorKit.Ask<StdConnectTaxCode>(broker, SageRequestedData.GetSageTaxCodes).Count);
                    Assert.Equal(6, ConnectorKit.Ask<StdConnectTaxRate>(broker, SageRequestedData.GetSageTaxRates).Count);
                    // Account 1200 must map to the Bank type.
                    Assert.Contains(ConnectorKit.Ask<StdConnectAccount>(broker, SageRequestedData.GetSageAccounts), a => a.QboId == "1200" && a.AccountType == QboAccountTypeEnum.Bank);
                    Assert.Contains(ConnectorKit.Ask<StdConnectPaymentMethod>(broker, SageRequestedData.GetSagePaymentMethods), m => m.Name == "BACS");
                    Assert.Contains(ConnectorKit.Ask<StdConnectItem>(broker, SageRequestedData.GetSageItems), i => i.Id == "CONSULT");

                    var contact = ConnectorKit.Ask<StdConnectContact>(broker, SageRequestedData.SendCustomer, new List<StdConnectContact> { new StdConnectContact { DisplayName = "New Client Ltd", FirstName = "Ann", LastName = "Lee", SynergyUniqueId = "C-9" } }).Single();
                    // The display name reduces to NEWCLI and, as the first such reference, takes
                    // 01.
                    Assert.Equal("NEWCLI01", contact.QboId);
                    // Listing customers again shows the new contact was stored together with its
                    // SynergyUniqueId.
                    Assert.Contains(ConnectorKit.Ask<StdConnectContact>(broker, SageRequestedData.GetSageCustomers), c => c.QboId == "NEWCLI01" && c.SynergyUniqueId == "C-9");

                    var supplier = ConnectorKit.Ask<StdConnectSupplier>(broker, SageRequestedData.SendVendor, new List<StdConnectSupplier> { new StdConnectSupplier { DisplayName = "Courier Co" } }).Single();
                    // The supplier reference is not fixed by the test; it is matched against
                    // whatever the create returned.
                    Assert.Contains(ConnectorKit.Ask<StdConnectSupplier>(broker, SageRequestedData.GetSageVendors), s => s.QboId == supplier.QboId && s.DisplayName == "Courier Co");

                    var newInvoice = new StdConnectInvoice { Contact = contact, InvoiceNumber = "INV-0042", InvoiceDate = new DateTime(2024, 6, 1) };
                    // The line is 2 × 50 = 100 net plus 20 tax, giving the 120 that the listed
                    // invoice total must show afterwards.
                    newInvoice.InvoiceLines.Add(new StdConnectInvoiceLineItem { Name = "Fees", Qty = 2, UnitPrice = 50, NetAmount = 100, SynergyTaxAmount = 20, TotalAmount = 120 });
                    Assert.Equal("3", ConnectorKit.Ask<StdConnectInvoice>(broker, SageRequestedData.SendCustomerInvoice, new List<StdConnectInvoice> { newInvoice }).Single().QboId);
                    Assert.Contains(ConnectorKit.Ask<StdConnectInvoice>(broker, SageRequestedData.GetSageCustomerInvoice, null, new DateTime(2024, 6, 1)), i => i.InvoiceNumber == "INV-0042" && i.InvoiceTotal == 120m);

                    var newCredit = new StdConnectCredit { Contact = contact, InvoiceNumber = "CN-0042", InvoiceDate = new DateTime(2024, 6, 2) };
                    // The line is 10 net plus 2 tax, giving the 12 checked below.
                    newCredit.InvoiceLines.Add(new StdConnectInvoiceLineItem { Name = "Refund", Qty = 1, UnitPrice = 10, NetAmount = 10, SynergyTaxAmount = 2, TotalAmount = 12 });
                    // The answer itself is not checked; the listing that follows shows the credit
                    // was stored.
                    ConnectorKit.Ask<StdConnectCredit>(broker, SageRequestedData.SendCustomerCredit, new List<StdConnectCredit> { newCredit });
                    Assert.Contains(ConnectorKit.Ask<StdConnectCredit>(broker, SageRequestedData.GetSageCustomerCredit, null, new DateTime(2024, 6, 1)), c => c.InvoiceNumber == "CN-0042" && c.InvoiceTotal == 12m);

                    var bill = new StdConnectBill { Supplier = supplier, Number = "B-7", TxnDate = new DateTime(2024, 6, 3), TotalExTax = 40, TotalTax = 8 };
                    // The line is 40 excluding tax plus 8 tax, giving the 48 total.
                    bill.BillLines.Add(new QboBillLine { Description = "Couriers", Qty = 1, UnitPrice = 40, TotalAmount = 40, TotalAmountIncTax = 48 });
                    Assert.False(string.IsNullOrEmpty(ConnectorKit.Ask<StdConnectBill>(broker, SageRequestedData.SendSageBill, new List<StdConnectBill> { bill }).Single().QboId));

                    // The item's id comes back as its name in capitals, SURVEY, as the following
                    // assert requires.
                    ConnectorKit.Ask<StdConnectItem>(broker, SageRequestedData.CreateStdConnectItems, new List<StdConnectItem> { new StdConnectItem { Name = "Survey", Description = "Site survey" } });
                    Assert.Contains(ConnectorKit.Ask<StdConnectItem>(broker, SageRequestedData.GetSageItems), i => i.Id == "SURVEY" && i.Description == "Site survey");

                    // If Stop returns false, the test fails with the service's printed output as
                    // the message.
                    Assert.True(connector.Stop(), connector.Printed);
                    Assert.Equal(0, connector.Process.ExitCode);
                }
                finally
                {
                    broker.Stop();
                    ConnectorKit.Uninstall(dir);
                }
            }
        }
    }
}
