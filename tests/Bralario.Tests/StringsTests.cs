/*
 * Checks that Strings returns embedded resource text, including a format string with a
 * placeholder.
 */
using Bralario.L10n;
using Xunit;

namespace Bralario.Tests
{
    public class StringsTests
    {
        [Fact]
        public void Lookup_ReadsTheTextFromTheEmbeddedResource()
        {
            Assert.Equal("Aged Debtor", Strings.AgedDebtor);
        }

        [Fact]
        public void FormattedKey_TakesItsArgumentInPlaceOfTheToken()
        {
            // The formatted text fills XYZIsRequired's placeholder with Name's own localized text.
            Assert.Equal("Name Is Required", string.Format(Strings.XYZIsRequired, Strings.Name));
        }
    }
}
