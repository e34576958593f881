namespace Bralario.Models
{
    /// <summary>
    /// How a user's picture is shown: their initials, their Gravatar, or an uploaded image. A user
    /// with no stored choice gets Initials.
    /// </summary>
    public enum ProfileImageOption
    {
        Initials = 0,
        Gravatar = 1,
        Image = 2
    }
}
