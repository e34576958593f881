using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    /// <summary>
    /// A list of models read from or written to an endpoint.
    /// </summary>
    public interface IModelList<TModel> : IList<TModel> where TModel : ModelBase
    {
    }
}
