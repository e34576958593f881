/*
 * Groups a list of views, created empty by the constructor, with one separate ListView that starts
 * null.
 */
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ListViews
    {
        public ListViews()
        {
            Views = new List<ListView>();
        }

        public List<ListView> Views { get; set; }
        public ListView ListView { get; set; }
    }
}
