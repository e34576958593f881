using System;

namespace Bralario.Models
{
    /// <summary>
    /// A title and a plain description of what a model property holds, for people reading the
    /// model or documentation generated from it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class, AllowMultiple = false)]
    public sealed class DocumentationAttribute : Attribute
    {
        public DocumentationAttribute(string title, string description)
        {
            Title = title;
            Description = description;
        }

        public string Title { get; private set; }
        public string Description { get; private set; }
    }
}
