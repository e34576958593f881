/*
 * Builds a view of one parent item's dependency links. ConvertToJson walks a list of Dependency
 * records and sorts each one into either the single predecessor or the successor list, depending
 * on whether the parent is that record's successor.
 */
using System.Collections.Generic;

namespace Bralario.Models.Api.v3
{
    public class DependencyJson
    {
        public DependencyJson()
        {
            Successors = new List<DependencyItemJson>();
        }

        public long ParentId { get; set; }
        public int ParentTypeId { get; set; }
        public DependencyItemJson Predecessor { get; set; }
        public List<DependencyItemJson> Successors { get; set; }

        public static DependencyJson ConvertToJson(List<Dependency> dependencies, long parentId, int parentTypeId)
        {
            DependencyJson dependency = new DependencyJson();
            dependency.ParentId = parentId;
            dependency.ParentTypeId = parentTypeId;

            // A null or empty list yields an object with only ParentId and ParentTypeId set, a
            // null Predecessor and an empty Successors list.
            if (dependencies != null && dependencies.Count > 0)
            {
                foreach (var dep in dependencies)
                {
                    // A record whose SuccessorId equals the parent becomes the predecessor. If
                    // several records match, each overwrites the last and only the final one is
                    // kept. Every other record is added as a successor using its SuccessorId. For
                    // example, with parentId 7, the records (3 → 7) and (7 → 9) give Predecessor
                    // item 3 and one successor, item 9.
                    if (dep.SuccessorId == parentId)
                    {
                        dependency.Predecessor = new DependencyItemJson { Id = dep.Id, DependencyItemId = dep.PredecessorId, Notification = dep.NotifyManagerOnComplete };
                    }
                    else
                    {
                        dependency.Successors.Add(new DependencyItemJson { Id = dep.Id, DependencyItemId = dep.SuccessorId, Notification = dep.NotifyManagerOnComplete });
                    }
                }
            }

            return dependency;
        }
    }

    public class DependencyItemJson
    {
        public long Id { get; set; }
        public long DependencyItemId { get; set; }
        public bool Notification { get; set; }
    }
}
