/*
 * Flattens one search hit into an API item. CopyToJson copies the ids, name, text, audit dates,
 * file extension and score from a SearchResultItem.
 */
namespace Bralario.Models.Api.v2
{
    using System;
    using System.Collections.Generic;

    public class SearchResultItemJson
    {
        public long OrganisationId { get; set; }

        /// <summary>
        /// Filled from the hit's DbId.
        /// </summary>
        public long Id { get; set; }

        public long ParentObjectId { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// Holds the hit's FullText, copied whole.
        /// </summary>
        public string Description { get; set; }

        public string EntityType { get; set; }

        public string OfficeName { get; set; }

        public List<SearchResultUrlJson> Urls { get; set; }

        /// <summary>
        /// CreatedDate, UpdatedDate and DefaultDate are copied as they are, with no time zone
        /// conversion.
        /// </summary>
        public DateTime CreatedDate { get; set; }

        public string CreatedBy { get; set; }

        public DateTime UpdatedDate { get; set; }

        public string UpdatedBy { get; set; }

        public DateTime DefaultDate { get; set; }

        /// <summary>
        /// Copied unchanged from the hit's Score; CopyToJson does no sorting or rounding of its
        /// own.
        /// </summary>
        public double Score { get; set; }

        public string Extension { get; set; }

        public string EmailBody { get; set; }

        /// <summary>
        /// from must not be null. Urls and EmailBody are not assigned here, so they stay null until
        /// a caller sets them.
        /// </summary>
        public static SearchResultItemJson CopyToJson(SearchResultItem from)
        {
            return new SearchResultItemJson
            {
                OrganisationId = from.OrganisationId,
                Id = from.DbId,
                ParentObjectId = from.ParentObjectId,
                Name = from.Name,
                Description = from.FullText,
                EntityType = from.EntityType,
                OfficeName = from.OfficeName,

                CreatedBy = from.CreatedBy,
                CreatedDate = from.CreatedDate,

                UpdatedBy = from.UpdatedBy,
                UpdatedDate = from.UpdatedDate,

                DefaultDate = from.DefaultDate,
                Extension = from.Extension,

                Score = from.Score
            };
        }
    }
}
