/*
 * Category record whose IConnectCategory id and name read QboId and Name; FullyQualifiedName is
 * stored alongside but not exposed through the interface.
 */
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectClass : IConnectCategory {
    public string ConnectCategoryId { get { return QboId; } }
    public string ConnectCategoryName { get { return Name; } }

    public string QboId { get; set; }
    public string Name { get; set; }
    public string FullyQualifiedName { get; set; }
  }
}
