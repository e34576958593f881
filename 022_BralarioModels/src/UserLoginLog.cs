using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class UserLoginLog
    {
        public DateTime Date { get; set; }
        public long Id { get; set; }
        public string Slug { get; set; }
        public string UserName { get; set; }
    }
}
