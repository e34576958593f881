namespace Bralario.Models.Api.v3.Connect.Common
{
    /// <summary>
    /// For Item mapping
    /// </summary>
    public class ConnectItemJson
    {
    }
}
