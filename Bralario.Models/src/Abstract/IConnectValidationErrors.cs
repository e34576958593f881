/*
 * Declares how a record collects validation errors and reports whether it has any.
 */
namespace Bralario.Models.Abstract
{
	using System.Collections.Generic;

	/// <summary>
	/// The new() constraint lets implementations create error items themselves. GetAllErrors is
	/// read-only, while ValidationErrors can be replaced whole.
	/// </summary>
	public interface IConnectValidationErrors<ConnectErrorItem>
		where ConnectErrorItem : IConnectValidationError, new()
	{
		void AddValidationError(ConnectErrorItem errorMessage);
		void AddRangeValidationError(List<ConnectErrorItem> errorMessages);
		bool CheckErrorExists(ConnectErrorItem errorMessage);
		bool AnyValidationErrors { get; }
		List<ConnectErrorItem> GetAllErrors { get; }
		List<ConnectErrorItem> ValidationErrors { get; set; }
	}
}
