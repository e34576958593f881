/*
 * Declares a contract that renders an organisation's address as text, optionally as HTML.
 */
using Bralario.Models;

namespace Bralario.Business.Practice.Abstract
{
	public interface IAddressFormatterService
	{
		string FormatAddress(long organisationId, Address address, bool isHTML = false, bool showCountryOnBlank = false);
	}
}
