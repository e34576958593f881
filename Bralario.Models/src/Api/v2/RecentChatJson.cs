/*
 * Summarises a recent chat for display, with a link into the project feed's chat view.
 */
namespace Bralario.Models.Api.v2
{
    public class RecentChatJson
    {
        public long Id { get; set; }

        public string GroupID { get; set; }

        public string ChartID { get; set; }

        public string Subject { get; set; }

        public string Message { get; set; }

        public int Members { get; set; }

        public string Chat { get; set; }

        public string GroupName { get; set; }

        public string Date { get; set; }

        public string UpdatedDate { get; set; }

        public bool Viewed { get; set; }

        public string Url { get; set; }

        /// <summary>
        /// Sets only Id, Subject, Message, Members and Url; the remaining properties stay null, 0
        /// or false. Line breaks written as "&lt;br /&gt;" become spaces, and a null message stays
        /// null. Slug "s1", ProjectId 42 and Subject "Kickoff" give
        /// "/Project/s1/42/feed?searchText=Kickoff#/Feed/Chat/".
        /// </summary>
        public static RecentChatJson ConvertToJson(RecentChat model, string slug)
        {
            return new RecentChatJson
            {
                Id = model.Id,
                Subject = model.Subject,
                Message = model.Message?.Replace("<br />", " "),
                Members = model.Members,
                Url = string.Format("/Project/{0}/{1}/feed?searchText={2}#/Feed/Chat/", slug, model.ProjectId, model.Subject),
            };
        }
    }
}
