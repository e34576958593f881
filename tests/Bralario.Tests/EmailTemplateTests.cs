/*
 * Renders the NewUser email from its embedded template inside the _BaseLayout layout, and checks
 * that the user name, the confirm link and the layout's html element all appear in the result.
 */
using Bralario.Infrastructure;
using Bralario.Resources.EmailTemplates;
using Xunit;

namespace Bralario.Tests
{
    public class EmailTemplateTests
    {
        [Fact]
        public void NewUser_RendersFromItsEmbeddedTemplateInsideItsLayout()
        {
            var model = new NewUser { UserName = "Sam", Url = "http://127.0.0.1/account/confirm/abc" };

            var html = TemplateBuilder.NETFRAMEWORKOnlyRenderFromResource("NewUser", model.ToJson(), EmailModelType.NewUserType, "_BaseLayout");

            Assert.Contains("<p>Sam</p>", html);
            Assert.Contains("href=\"http://127.0.0.1/account/confirm/abc\"", html);
            Assert.Contains("<html>", html);
        }
    }
}
