using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class UserImageSetting
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public ProfileImageOption ProfileImageOption { get; set; }
        public string Username { get; set; }
    }
}
