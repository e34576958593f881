/*
 * Holds one transmittal document, giving its id, version id and file name with extension.
 */
using Bralario.Infrastructure;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models.Api.v3
{
	public class TransmittalDocumentJson
	{
		public long Id { get; set; }
		public string FileNameWithExtension { get; set; }
		public long VersionId { get; set; }
	}
}
