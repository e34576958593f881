namespace Edm_EntityMappingGeneratedViews
{
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common.CommandTrees;
    using System.Data.Entity.Core.Metadata.Edm;
    using System.Data.Entity.Infrastructure.MappingViews;
    
    [GeneratedCode("Entity Framework 6 Power Tools", "0.9.2.0")]
    internal sealed partial class ViewsForBaseEntitySets28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53 : DbMappingViewCache
    {
        public override string MappingHashValue
        {
          get
          {
            return "28b18e180f62153195896c74846e5dd4e72ff4aadc79ce01b14fbdfe09a83f53";
          }
        }
    }
}
