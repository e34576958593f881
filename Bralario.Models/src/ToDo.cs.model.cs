/*
 * Holds completed and total to-do counts, with an optional task id to group them by.
 */
namespace Bralario.Models
{
    public class ToDoCount
    {
        public long? TaskId { get; set; }
        public int CompletedCount { get; set; }
        public int TotalCount { get; set; }
    }
}
