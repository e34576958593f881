/*
 * Lightweight document record that may point at a staff member, contact or project.
 */
namespace Bralario.Models
{
  public class DocumentSummary : BasePracticeModelWithOrganisationId
  {
    public long Id { get; set; }
    public override long OrganisationId { get; set; }

    public string Name { get; set; }
    public string Extension { get; set; }
    /// <summary>
    /// Joins with no separator, so Extension must carry its dot: "plan" and ".pdf" give "plan.pdf";
    /// a null part adds nothing.
    /// </summary>
    public string FileNameWithExtension
    {
      get { return $"{Name}{Extension}"; }
    }

    public long? StaffId { get; set; }
    public long? ContactId { get; set; }
    public long? ProjectId { get; set; }
    public string Container { get; set; }
    public string UniqueName { get; set; }
  }
}
