/*
 * Payment term holding a Qbo id, name and DueDays.
 */
namespace Bralario.Data.QBO.Entities {
    public class StdConnectTerm {
    public string QboId { get; set; }
    public string Name { get; set; }
    public int DueDays { get; set; }
  }
}
