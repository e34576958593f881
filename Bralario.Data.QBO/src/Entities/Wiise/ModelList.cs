/*
 * A List of models that also implements IModelList, restricted to ModelBase types.
 */
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public abstract class ModelList<TModel> : List<TModel>, IModelList<TModel> where TModel : ModelBase
    {
    }
}
