/*
 * A lightweight pair of a numeric template Id and its name.
 */
using System;

namespace Bralario.Models
{
    public class TemplateInfo
    {
        public Int64 Id { get; set; }
        public string Name { get; set; }
    }
}
