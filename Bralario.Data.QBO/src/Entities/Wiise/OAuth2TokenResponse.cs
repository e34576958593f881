/*
 * Holds an OAuth2 token reply, with SerializeAs mapping each snake_case field, such as
 * access_token, onto its property.
 */
using System;
using RestSharp.Serializers;

namespace Bralario.Data.QBO.Entities.Wiise
{
    [Serializable]
	public class OAuth2TokenResponse
	{
		[SerializeAs(Name = "access_token")]
		public string AccessToken { get; set; }

		[SerializeAs(Name = "refresh_token")]
		public string RefreshToken { get; set; }

		/// <summary>
		/// The lifetime is kept as text, not as a number.
		/// </summary>
		[SerializeAs(Name = "expires_in")]
		public string ExpiresIn { get; set; }

		[SerializeAs(Name = "token_type")]
		public string TokenType { get; set; }

		[SerializeAs(Name = "scope")]
		public string Scope { get; set; }

		[SerializeAs(Name = "resource")]
		public string Resource { get; set; }

		/// <summary>
		/// This property has no SerializeAs mapping, unlike the reply fields above.
		/// </summary>
		public DateTime ExpiresAtUtc { get; set; }
	}   
}
