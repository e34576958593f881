namespace Bralario.Models
{
    /// <summary>
    /// The single row of a "SELECT count(*) AS [Count]" query.
    /// </summary>
    public class SQLCountResult
    {
        public int Count { get; set; }
    }
}
