    /*
     * Plain option item for a selection list, carrying an id and name plus a group id, group name
     * and default flag.
     */
    namespace Bralario.Models.Api.v3
    {
        public class SelectItemJson
        {
            public long Id { get; set; }
            public string Name { get; set; }
            public long GroupId { get; set; }
            public string Group { get; set; }
            public bool IsDefault { get; set; }
        }

    }
