/*
 * Account record whose IConnectAccount members ConnectAccountId, ConnectAccountCode and
 * ConnectAccountName read QboId, AccountCode and AccountName; ToString prints name, type and id.
 */
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectAccount : IConnectAccount {
    public string ConnectAccountId { get {return QboId;} }
    public string ConnectAccountCode {get { return AccountCode;} }
    public string ConnectAccountName {get { return AccountName; }}
    public string QboId { get; set; }
    public string AccountCode { get; set; }
    public string AccountName { get; set; }
    public QboAccountTypeEnum AccountType { get; set; }
    public override string ToString() {
      return "QboAccount " + AccountName + " AccountType " + AccountType + " QboId " + QboId;
    }
  }
}
