/*
 * A named list type whose entries are Company models, built on ModelList.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public class Companies : ModelList<Company>
    {

    }

}
