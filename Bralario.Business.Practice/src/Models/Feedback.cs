/*
 * Holds one feedback entry: page title, numeric rating, comments and user name.
 */
using System;
using System.Reflection.Emit;

namespace Bralario.Business.Practice.Models
{
    public class Feedback
    {
        public String PageTitle { get; set; }
        public Int32 Rating { get; set; }
        public String Comments { get; set; }
        public String UserName { get; set; }
    }
}
