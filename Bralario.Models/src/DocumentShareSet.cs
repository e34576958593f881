using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Used to send a grupd of Documents together, we can use the Id when doing a search and the 
    /// </summary>
    public class DocumentShareSet : BasePracticeModelWithOrganisationId
    {
        public override long OrganisationId { get; set; }

        /// <summary>
        /// A Unique key used to identify a share and document contect in the client.
        /// </summary>
        public Guid SetKey { get; set; }

        public string Title { get; set; }

        public string Status { get; set; }

        public int DocumentCount { get; set; }

        public string SharedBy { get; set; }

        public string SharedByName { get; set; }

        public DateTime SharedOn { get; set; }

        public string Comment { get; set; }

        /// <summary>
        /// The date uses the current culture's default DateTime format, for example "Shared by A B
        /// on 01/02/2020 10:00:00".
        /// </summary>
        public string ShareDescription
        {
            get
            {
                return $"Shared by {SharedByName} on {SharedOn}";
            }
        }

        /// <summary>
        /// SharedDocuments has no initializer, so it is null until assigned.
        /// </summary>
        public List<SharedDocument> SharedDocuments { get; set; }

        [NotMapped]
        public string DisplayText { get; set; }
    }
}
