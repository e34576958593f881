namespace Bralario.Models.Outlook
{
    /// <summary>
    /// The model sent to the web API from within the Outlook App.
    /// </summary>
    public class Project
    {
        public long Id { get; set; }

        public string Number { get; set; }

        public string Name { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// Maps a project to the add-in model and marks it selected only when its id equals
        /// autoSelectId.
        /// </summary>
        public static Project CopyToJson(Bralario.Models.Project model, long autoSelectId)
        {
            return new Project()
            {
                Id = model.Id, Number = model.Number, Name = model.Name, Selected = model.Id == autoSelectId
            };
        }
    }
}
