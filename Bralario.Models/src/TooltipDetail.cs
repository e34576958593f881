/*
 * Carries a tooltip's title, body and help link.
 */
namespace Bralario.Models
{
    public class TooltipDetail
    {
        public string TooltipBody { get; set; }
        public string TooltipTitle { get; set; }
        public string TooltipHelpLink { get; set; }
    }
}
