/*
 * Carries the new body text for one email, which is found by its id and its Outlook message id.
 */
using Bralario.Infrastructure.Concrete;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models.Api.v3
{
    public class EmailBodyUpdateRequest
    {
        public long Id { get; set; }
        public string OutlookMessageId { get; set; }
        public string Body { get; set; }
    }
}
