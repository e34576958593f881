/*
 * Pairs a list of IEntity objects with a list of IntuitBatchResponse objects; both start empty so
 * callers can add to them without creating them.
 */
using System.Collections.Generic;
using Intuit.Ipp.Data;
using Intuit.Ipp.DataService;

namespace Bralario.Data.QBO.Entities {
  public class QboResults {
    public QboResults() {
      Items = new List<IEntity>();
      Results = new List<IntuitBatchResponse>();
    }
    public List<IEntity> Items { get; set; }
    public List<IntuitBatchResponse> Results { get; set; }
  }
}
