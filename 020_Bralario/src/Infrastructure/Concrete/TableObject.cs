using Microsoft.WindowsAzure.Storage.Table;

namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Base of the rows kept in table sets: a table entity with partition and row keys.
    /// </summary>
    public class TableObject : TableEntity
    {
    }
}
