/*
 * Three settable strings; only AdvertURL starts empty, while UserName and Url start null.
 */
namespace Bralario.Resources.EmailTemplates
{
    public class NewUser
    {
        public NewUser()
        {
            AdvertURL = string.Empty;
        }

        public string UserName { get; set; }
        public string Url { get; set; }
        public string AdvertURL { get; set; }
    }
}
