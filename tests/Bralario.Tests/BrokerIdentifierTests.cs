using Xunit;

namespace Bralario.Tests
{
    public class BrokerIdentifierTests
    {
        [Fact]
        public void BuildIdentifier_DropsSpacesFromTheCompanyName()
        {
            var sender = new BralarioRequests.SenderUtils("http://127.0.0.1:1/");
            Assert.Equal("42:MyFirm:orders", sender.BuildIdentifier("42", "My Firm", "orders"));
        }
    }
}
