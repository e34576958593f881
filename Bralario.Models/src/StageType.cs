namespace Bralario.Models
{
    /// <summary>
    /// Kind of an invoice stage (InvoiceStage.Type). A scale-rate stage is billed at a scale of
    /// rates, and the draft invoice matches its rows by the project stage.
    /// </summary>
    public enum StageType
    {
        ScaleRate = 1
    }
}
