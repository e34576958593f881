/*
 * Keeps one OAuthTokens value in memory behind the OAuthResponse property, which callers set and
 * read, and which Reset clears.
 */
using MYOB.AccountRight.SDK;
using MYOB.AccountRight.SDK.Contracts;
using MYOB.AccountRight.SDK.Services;
using Newtonsoft.Json;
using Bralario.Data.MyobArl.Entities;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Data.MyobArl.Concrete {
	public class OAuthKeyService : IOAuthKeyService {
		const string csTokensFile = "Tokens.json";
		private OAuthTokens tokens;

		public OAuthKeyService() {
		}

		public OAuthTokens OAuthResponse { get { return tokens; } set { tokens = value; } }

		/// <summary>
		/// After this, OAuthResponse returns null until a new value is set.
		/// </summary>
		public void Reset() {
			tokens = null;
		}
	}
}
