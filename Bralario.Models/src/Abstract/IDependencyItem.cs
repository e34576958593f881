/*
 * Describes an item by id and an int DependencyType, with one Predecessor and a list of
 * Successors.
 */
using System.Collections.Generic;

namespace Bralario.Models.Abstract
{
    public interface IDependencyItem
    {
        long Id { get; }
        int DependencyType { get; }
        Dependency Predecessor { get; }
        List<Dependency> Successors { get; }
    }
}
