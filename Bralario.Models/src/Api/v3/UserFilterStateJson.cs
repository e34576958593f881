/*
 * Converts a stored UserFilterState into its API form, keyed by organisation, staff member and
 * board type. Convert copies the scalar fields directly and passes the stored FilterState through
 * FilterOption.ConvertToList to produce the list of filter options.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class UserFilterStateJson
    {
        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public long StaffId { get; set; }

        public int BoardType { get; set; }

        public List<FilterOption> FilterState { get; set; }

        public string Name { get; set; }

        public bool Default { get; set; }

        /// <summary>
        /// There is no null check, so a null userFilterState throws NullReferenceException before
        /// any field is read.
        /// </summary>
        public static UserFilterStateJson Convert(UserFilterState userFilterState)
        {
            return new UserFilterStateJson
            {
                Id = userFilterState.Id,
                OrganisationId = userFilterState.OrganisationId,
                StaffId = userFilterState.StaffId,
                BoardType = userFilterState.BoardType,
                FilterState = FilterOption.ConvertToList(userFilterState.FilterState),
                Name = userFilterState.Name,
                Default = userFilterState.Default
            };
        }
    }
}
