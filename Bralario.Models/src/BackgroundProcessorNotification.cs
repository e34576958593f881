/*
 * Reports the progress of a background task. The constructor starts it at 0 percent with the text
 * "Working...", an empty ParentId and no cancel request, while Id, Slug and Task stay null until
 * set.
 */
using System.Threading.Tasks;

namespace Bralario.Models
{
    public class BackgroundProcessorNotification
    {
        public BackgroundProcessorNotification()
        {
            ParentId = "";
            IsCancelRequested = false;
            Percent = 0;
            Text = "Working...";
        }

        public string Id { get; set; }
        public string Slug { get; set; }
        public string Task { get; set; }
        public string ParentId { get; set; }
        public string Text { get; set; }
        public int Percent { get; set; }
        public bool IsCancelRequested { get; set; }
    }
}
