namespace Bralario.Models
{
    /// <summary>
    /// The picture choice of one user, with the name and email the initials or Gravatar are made
    /// from.
    /// </summary>
    public class UserImageSetting
    {
        public ProfileImageOption ProfileImageOption { get; set; }
        public string Email { get; set; }
        public string Name { get; set; }
        public string Username { get; set; }
    }
}
