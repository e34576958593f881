using System;

namespace Bralario.Connect.DTOs {
  /// <summary>
  /// The payload of one broker request to the on-premise connector. The dates bound the
  /// transactions asked for (null leaves that end open); AdditionalRequestPayload carries the JSON
  /// list of records to create.
  /// </summary>
  public class SageRequest {
    public SageRequestedData RequestedData { get; set; }
    public DateTime? StartDate { get; set; }
    public DateTime? EndDate { get; set; }
    public string AdditionalRequestPayload { get; set; }
  }
}
