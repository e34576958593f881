using System;
using System.Threading.Tasks;

namespace Bralario.Web.Api.Models.ToDos
{
    /// <summary>
    /// Used to return the number of ToDos with one or more links attached to a specific element in the system
    /// </summary>
    public class ToDoCountJson
    {
        /// <summary>
        /// Properties keep their type defaults, so both counts start at zero until the query fills
        /// them.
        /// </summary>
        public ToDoCountJson()
        {

        }

        /// <summary>
        /// The Id of the parent
        /// </summary>
        public Int64 ParentId { get; set; }

        /// <summary>
        /// The type of the parent (e.g. Project/Stage/Task/etc)
        /// </summary>
        public String ParentType { get; set; }

        /// <summary>
        /// The number of ToDos with this parent that have been completed
        /// </summary>
        public Int64 CompletedCount { get; set; }

        /// <summary>
        /// The total number of ToDos with this parent
        /// </summary>
        public Int64 TotalCount { get; set; }
    }
}
