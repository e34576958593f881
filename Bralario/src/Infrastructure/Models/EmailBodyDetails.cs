namespace Bralario.Infrastructure.Models
{
    /// <summary>
    /// The HTML body of an e-mail. A rendered body string converts to it, so senders can pass the
    /// string they rendered.
    /// </summary>
    public class EmailBodyDetails
    {
        public string Body { get; set; }

        public static implicit operator EmailBodyDetails(string body)
        {
            return new EmailBodyDetails { Body = body };
        }
    }
}
