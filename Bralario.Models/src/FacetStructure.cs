/*
 * Describes one search facet by name, key, count and selected flag; each Is...Facet check compares
 * Name to a fixed title.
 */
namespace Bralario.Models
{
	public class FacetStructure
	{
		public FacetStructure()
		{
			Name = "";
			FacetKey = string.Empty;
			Count = 0;
			IsSelected = true;
		}


		public string Name { get; set; }
		public string FacetKey { get; set; }
		public long Count { get; set; }
		public bool IsSelected { get; set; }

		
		/// <summary>
		/// Matching is an exact, case-sensitive string comparison, so a differently cased or
		/// translated name returns false.
		/// </summary>
		public bool IsProjectFacet()
		{
			return this.Name == "Projects";
		}

		public bool IsContactFacet()
		{
			return this.Name == "Contacts";
		}

		public bool IsInvoiceFacet()
		{
			return this.Name == "Invoices";
		}

		public bool IsDocumentFacet()
		{
			return this.Name == "Documents";
		}

		public bool IsEmailFacet()
		{
			return this.Name == "Emails";
		}
	}
}
