/*
 * Declares how a user's image setting, image URL and HTML image tag are produced from a pixel
 * size, an email and a name.
 */
using Bralario.Models;

namespace Bralario.Identity.Abstract
{
	public interface IUserImageService
	{
		UserImageSetting FindUserImageSettingByEmail(string email, string name);
		string DefaultImageUrl(int size);
		string UserImageUrl(int size, string email, string name);
		string UserImageTag(int size, string email, string name);
	}
}
