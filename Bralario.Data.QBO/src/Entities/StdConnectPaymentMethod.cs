/*
 * Payment method record with Qbo id, code and name; ToString prints id and name only.
 */
namespace Bralario.Data.QBO.Entities {
    public class StdConnectPaymentMethod {
    public string QboId { get; set; }
    public string Code { get; set; }
    public string Name { get; set; }

    public override string ToString() {
      return "StdConnectPaymentMethod " + QboId + " Name " + Name;
    }
  }
}
