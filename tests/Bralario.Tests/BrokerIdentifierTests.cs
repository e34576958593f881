using Xunit;

namespace Bralario.Tests
{
    public class BrokerIdentifierTests
    {
        /// <summary>
        /// Both ends address requests by this string, so they must build the same one.
        /// </summary>
        [Fact]
        public void BuildIdentifier_IsTheSameOnBothEndsAndDropsSpacesFromTheCompanyName()
        {
            var sender = new BralarioRequests.SenderUtils("http://127.0.0.1:1/");
            var agent = new BralarioRequests.AgentUtils("http://127.0.0.1:1/");
            Assert.Equal("42:MyFirm:orders", sender.BuildIdentifier("42", "My Firm", "orders"));
            Assert.Equal(sender.BuildIdentifier("42", "My Firm", "orders"), agent.BuildIdentifier("42", "My Firm", "orders"));
        }
    }
}
