using System;

namespace Bralario.Models
{
  /// <summary>
  /// This model is used when requesting Email Routing Information
  /// </summary>
  public class EmailRoutingInformationRequest
  {
    /// <summary>
    /// A string key, unlike the long ids of the stored models.
    /// </summary>
    public string Id { get; set; }
    
    /// <summary>
    /// The Organisation Id
    /// </summary>
    public long OrganisationId { get; set; }
    
    /// <summary>
    /// The Email Routing Information ID
    /// </summary>
    public long RoutingInformationId { get; set; }
    public DateTime CreatedDate { get; set; }
    /// <summary>
    /// Kept alongside CreatedDate on each request.
    /// </summary>
    public long CurrentCount { get; set; }
  }
}
