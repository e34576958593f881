/*
 * Maps a stored to-do state to its API shape: ConvertToJson copies each field one to one, and
 * Columns is the only one that needs a fallback, because the stored value can be null.
 */
using System;

namespace Bralario.Web.Api.Models.ToDos
{
    public class ToDoStateJson
    {
        public ToDoStateJson()
        {

        }

        public Int64 Id { get; set; }
        public Int64 OrganisationId { get; set; }
        public String Description { get; set; }
        public Int32 ToDoStateTypeId { get; set; }
        public Int64 Sort { get; set; }
        public Boolean IsActive { get; set; }
        public Boolean IsDefault { get; set; }
        /// <summary>
        /// Never null here, so clients can read it as a count without checking for a missing value.
        /// </summary>
        public Int32 Columns { get; set; }

        /// <summary>
        /// A stored null column count is shown as a single column.
        /// </summary>
        public static ToDoStateJson ConvertToJson(Bralario.Models.ToDoState model)
        {
            return new ToDoStateJson
            {
                Id = model.Id,
                OrganisationId = model.OrganisationId,
                Description = model.Description,
                ToDoStateTypeId = model.ToDoStateTypeId,
                Sort = model.Sort,
                IsActive = model.IsActive,
                IsDefault = model.IsDefault,
                Columns = model.Columns ?? 1
            };
        }
    }
}
