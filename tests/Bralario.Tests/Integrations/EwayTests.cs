/*
 * Runs the eWAY payment proxy against a local SOAP server and checks both sides of each exchange:
 * what the proxy returns and what it sent. Gateway answers every request by wrapping the given
 * body in a SOAP envelope, and records each request so the test can inspect it afterwards. Element
 * then pulls single values out of the recorded XML. Each test opens its own server inside a using
 * block, so the port is released before the next test starts.
 */
using System;
using System.Linq;
using Bralario.Data.eWay.Abstract;
using Bralario.Data.eWay.Entities;
using Bralario.Tests.Support;
using Xunit;

namespace Bralario.Tests.Integrations
{
    /// <summary>
    /// 007 through the test gateway (eWAYUseTestGateway) whose SOAP endpoint the App.config's
    /// client section puts on port 18768.
    /// </summary>
    public class EwayTests
    {
        /// <summary>
        /// The proxy prefixes every SOAPAction with this namespace, and the canned answers declare
        /// it on their response element.
        /// </summary>
        private const string Ns = "https://www.eway.com.au/gateway/managedpayment";

        /// <summary>
        /// The header arrives quoted, as "namespace/Action". The quotes are trimmed and the
        /// namespace plus its slash is cut off, so the callback receives only the action name, e.g.
        /// CreateCustomer.
        /// </summary>
        private static LocalHttpServer Gateway(Func<string, string> answer)
        {
            return new LocalHttpServer(r => new LocalHttpServer.Answer
            {
                ContentType = "text/xml; charset=utf-8",
                Body = "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>"
                    + answer(r.Headers["SOAPAction"].Trim('"').Substring(Ns.Length + 1)) + "</soap:Body></soap:Envelope>"
            }, 18768);
        }

        /// <summary>
        /// Finds the first element written exactly as &lt;name&gt;, with no attributes or prefix.
        /// For "&lt;amount&gt;1235&lt;/amount&gt;" start is 0 + 6 + 2 = 8, which yields "1235". A
        /// missing tag gives IndexOf -1, so start becomes name.Length + 1, and that case returns
        /// null.
        /// </summary>
        private static string Element(string xml, string name)
        {
            var start = xml.IndexOf("<" + name + ">") + name.Length + 2;
            return start < name.Length + 2 ? null : xml.Substring(start, xml.IndexOf("</" + name + ">") - start);
        }

        /// <summary>
        /// Job: a client's card is stored: without a gateway id the customer is created and the
        /// returned id kept; with one it is updated, and a refused update is raised.
        /// </summary>
        [Theory]
        [InlineData(0L, "CreateCustomer", "<CreateCustomerResult>9876543210</CreateCustomerResult>", 9876543210L)]
        [InlineData(555L, "UpdateCustomer", "<UpdateCustomerResult>true</UpdateCustomerResult>", 555L)]
        [InlineData(555L, "UpdateCustomer", "<UpdateCustomerResult>false</UpdateCustomerResult>", -1L)]
        public void UpdateClient_CreatesOrUpdatesTheGatewayCustomer(long id, string action, string result, long expectedId)
        {
            // The action name is echoed into the response element, so one canned body serves both
            // CreateCustomer and UpdateCustomer.
            using (var gateway = Gateway(a => "<" + a + "Response xmlns=\"" + Ns + "\">" + result + "</" + a + "Response>"))
            {
                var client = new Client { ManagedCustomerID = id, FirstName = "Ann", LastName = "Lee", Country = "au", CCNumber = "4444333322221111", CCNameOnCard = "A LEE", CCExpiryMonth = "04", CCExpiryYear = "2030" };
                var proxy = IntegKit.Resolve<IPaymentGatewayProxy>();

                // An expected id of -1 marks the row where the gateway answers false to the
                // update.
                if (expectedId < 0)
                {
                    Assert.Throws<InvalidOperationException>(() => proxy.UpdateClient(client));
                }
                else
                {
                    // On create the id comes from the gateway's result; on update the existing 555
                    // is kept.
                    Assert.Equal(expectedId, proxy.UpdateClient(client).ManagedCustomerID);
                }

                // Single also proves that exactly one call was made, with no lookup before the
                // create or update.
                var sent = gateway.Requests.Single();
                Assert.Equal("\"" + Ns + "/" + action + "\"", sent.Headers["SOAPAction"]);
                // The month "04" is sent as "4", so the proxy sends it as a number rather than the
                // raw text.
                Assert.Equal(new[] { "Ann", "4444333322221111", "4", "2030" }, new[] { Element(sent.Body, "FirstName"), Element(sent.Body, "CCNumber"), Element(sent.Body, "CCExpiryMonth"), Element(sent.Body, "CCExpiryYear") });
                // When the id is 0 no managedCustomerID element is sent at all, so Element returns
                // null.
                Assert.Equal(id == 0 ? null : "555", Element(sent.Body, "managedCustomerID"));
                Assert.Contains("87654321", sent.Body);
            }
        }

        /// <summary>
        /// Job: a stored card is charged in whole cents (rounded half away from zero), with the
        /// security code when one is given; "True" is a success and the gateway's error text and
        /// transaction number are kept either way.
        /// </summary>
        [Theory]
        [InlineData(null, "True", true)]
        [InlineData("123", "False", false)]
        public void ProcessPayment_ChargesTheStoredCard(string ccv, string status, bool success)
        {
            // Both the error text and the transaction number are present whatever the status, to
            // show they are kept on success too.
            using (var gateway = Gateway(a => "<" + a + "Response xmlns=\"" + Ns + "\"><ewayResponse><ewayTrxnError>05,Do Not Honour</ewayTrxnError><ewayTrxnStatus>" + status + "</ewayTrxnStatus><ewayTrxnNumber>1010</ewayTrxnNumber></ewayResponse></" + a + "Response>"))
            {
                var proxy = IntegKit.Resolve<IPaymentGatewayProxy>();
                var client = new Client { ManagedCustomerID = 555 };
                var payment = new Payment { Amount = 12.345m, InvoiceNumber = "INV-7", Comments = "Fees" };
                // A null ccv selects the plain call; otherwise the call that sends the security
                // code.
                payment = ccv == null ? proxy.ProcessPayment(client, payment) : proxy.ProcessPaymentWithCCV(client, payment, ccv);

                Assert.Equal(success, payment.WasSuccessful);
                Assert.Equal("05,Do Not Honour", payment.Error);
                Assert.Equal("1010", payment.PaymentID);
                var sent = gateway.Requests.Single();
                // ProcessPaymentWithCCV maps to the gateway action spelled ProcessPaymentWithCVN.
                Assert.EndsWith(ccv == null ? "/ProcessPayment\"" : "/ProcessPaymentWithCVN\"", sent.Headers["SOAPAction"]);
                // 12.345 becomes 1234.5 cents, which is sent as 1235. For the plain call no cvn
                // element exists, so Element gives null and matches the null ccv.
                Assert.Equal(new[] { "555", "1235", "INV-7", "Fees", ccv }, new[] { Element(sent.Body, "managedCustomerID"), Element(sent.Body, "amount"), Element(sent.Body, "invoiceReference"), Element(sent.Body, "invoiceDescription"), Element(sent.Body, "cvn") });
            }
        }

        /// <summary>
        /// Job: a client's stored card details are read back from the gateway.
        /// </summary>
        [Fact]
        public void GetClientByManagedID_ReadsTheStoredCard()
        {
            // The answer ignores the action name because only QueryCustomer is expected. The card
            // number is already masked and the year is given in two digits.
            using (var gateway = Gateway(a => "<QueryCustomerResponse xmlns=\"" + Ns + "\"><QueryCustomerResult><ManagedCustomerID>555</ManagedCustomerID><CustomerTitle>Ms</CustomerTitle><CustomerFirstName>Ann</CustomerFirstName><CustomerLastName>Lee</CustomerLastName><CustomerCompany>Acme</CustomerCompany><CustomerCountry>au</CustomerCountry><CCName>A LEE</CCName><CCNumber>444433XXXXXX1111</CCNumber><CCExpiryMonth>04</CCExpiryMonth><CCExpiryYear>30</CCExpiryYear></QueryCustomerResult></QueryCustomerResponse>"))
            {
                var client = IntegKit.Resolve<IPaymentGatewayProxy>().GetClientByManagedID(555);

                // The id is boxed as 555L because object equality needs the long type. The masked
                // number and the two-digit year must come back unchanged.
                Assert.Equal(new object[] { 555L, "Ms", "Ann", "Lee", "Acme", "au", "A LEE", "444433XXXXXX1111", "04", "30" }, new object[] { client.ManagedCustomerID, client.Title, client.FirstName, client.LastName, client.Company, client.Country, client.CCNameOnCard, client.CCNumber, client.CCExpiryMonth, client.CCExpiryYear });
                Assert.Equal("555", Element(gateway.Requests.Single().Body, "managedCustomerID"));
            }
        }
    }
}
