/*
 * Describes a tax code with its id, code, display name and last change time.
 */
using System;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public class TaxCode : EndpointModelBase
	{
		
		public string Id { get; set; }
		public string Code { get; set; }
		public string DisplayName { get; set; }

		public DateTime LastModifiedDateTime { get; set; }
	}
	
	

}
