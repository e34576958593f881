/*
 * Pairs an error header with its text. The constructor sets both, and both stay settable
 * afterwards.
 */
using Bralario.Infrastructure;

namespace Bralario.Models.Connect
{
    public class ConnectError
    {
        public ConnectError(string ErrorHeader, string ErrorText)
        {
            Header = ErrorHeader;
            Text = ErrorText;
        }

        public string Header { get; set; }
        public string Text { get; set; }
    }
}
