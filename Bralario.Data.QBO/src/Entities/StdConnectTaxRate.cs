/*
 * Tax rate with a Qbo id, name, description, RateValue and an integer InternalId; ToString prints
 * name, description and value.
 */
namespace Bralario.Data.QBO.Entities {
  public class StdConnectTaxRate {
    public string QboId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public decimal RateValue { get; set; }
    public int InternalId { get; set; }
    public override string ToString() {
      return "QBoTaxRate " + Name + " Description " + Description + " RateValue " + RateValue;
    }
  }
}
