namespace Bralario.Models
{
    /// <summary>
    /// Base of the rows read from a legacy account database. Id is the row's key there, which the
    /// migration stores as the legacy side of each key translation.
    /// </summary>
    public abstract class BaseLegacyModel
    {
        public long Id { get; set; }
    }
}
