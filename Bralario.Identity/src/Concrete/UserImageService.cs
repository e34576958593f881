/*
 * Builds profile picture URLs and img tags, choosing an initials image, a Gravatar image hashed
 * from the email, or an uploaded blob image. The choice comes from a cached lookup of the user by
 * email, and UserImageTag wraps the resulting URL.
 */
using System;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using Bralario.Models;

namespace Bralario.Identity.Concrete
{
	public class UserImageService : IUserImageService
	{
		public UserImageService()
		{

		}
		public UserImageSetting FindUserImageSettingByEmail(string email, string name)
		{
			// Null or empty emails skip both the cache and the database and fall back to initials.
			if (string.IsNullOrEmpty(email))
			{
				return new UserImageSetting { ProfileImageOption = ProfileImageOption.Initials, Email = email, Name = name, Username = ""};
			}
			// The result is cached for 1200 seconds under a key built from the email alone, so the
			// Name and Username set on the first miss are returned for any name passed within that
			// window.
			return ApplicationDataCache.GetOrAddSeconds(SynergyUserManager.GetImageCacheKey(email), 1200, () =>
			{
				var res = new UserImageSetting { ProfileImageOption = ProfileImageOption.Initials, Email = email, Name = name , Username = ""};
				var manager = new SynergyUserManager(new SynergyDbContext());
				var identity = manager.GetUserByEmail(email);
				if (identity != null)
				{
					// A null image option becomes 0 before the cast to ProfileImageOption.
					res.ProfileImageOption = (ProfileImageOption) (identity.ImageOption ?? 0);
					res.Name = name ?? identity.FullName;
					res.Username = identity.UserName;
				}
				return res;
			});

		}
		public string DefaultImageUrl(int size)
		{
			return string.Format("https://secure.gravatar.com/avatar/{0}?s={1}&r=pg&d=mm", EncryptMD5("fake@placeholder.example"), size.ToString());
		}
		public string UserImageUrl(int size, string email, string name)
		{
			var fullName = name;
			// The initials URL is built first, so it stays the result for Initials, for unknown
			// options and for Gravatar with a blank email.
			var imageUrl = string.Format("https://profileimages.example/initials/{0}/{1}.jpg", size, fullName.ToInitials());
			var imageSetting = FindUserImageSettingByEmail(email, name);
			switch (imageSetting.ProfileImageOption)
			{
				case ProfileImageOption.Gravatar:
					if (!string.IsNullOrWhiteSpace(email))
					{
						// The email is lowercased before hashing, so addresses that differ only in
						// case give the same URL.
						imageUrl = string.Format("https://secure.gravatar.com/avatar/{0}?s={1}&r=pg&d=mm", EncryptMD5(email.ToLower()), size.ToString());
					}
					break;
				case ProfileImageOption.Image:
					imageUrl = $"{WellKnownConfig.BlobUri}userimage/{imageSetting.Username}/profile/thumbnail";
					break;
				case ProfileImageOption.Initials:
				default:
					break;
			}
			return imageUrl;
		}
		public string UserImageTag(int size, string email, string name)
		{
			var imageUrl = UserImageUrl(size, email, name);
			// The same size fills both width and height, so a size of 40 gives a 40px by 40px
			// image.
			return string.Format("<img src=\"{0}\" style =\"width:{1}px;height:{1}px;\" />", imageUrl, size);
		}
		/// <summary>
		/// Hashes the ASCII bytes of the value with MD5 and joins each of the 16 hash bytes as two
		/// lowercase hex digits, giving a 32-character string; for example, a byte of 10 becomes
		/// "0a".
		/// </summary>
		private static string EncryptMD5(string Value)
		{
			var MD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
			var valueArray = System.Text.Encoding.ASCII.GetBytes(Value);
			valueArray = MD5.ComputeHash(valueArray);
			var EncryptedValue = "";
			for (var i = 0; i <= valueArray.Length - 1; i++)
				EncryptedValue += valueArray[i].ToString("x2").ToLower();

			return EncryptedValue;
		}
	}
}
