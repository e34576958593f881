namespace Bralario.Connect.DTOs
{
    /// <summary>
    /// Outcome of a request handled by the on-premise connector.
    /// </summary>
    public class SageResponse
    {
        public bool IsOk { get; set; }
    }
}
