/*
 * Pairs a template id and version number with a raw byte layout for that version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WordTemplateLayout
    {
        public long WordTemplateId { get; set; }
        public long Version { get; set; }
        public byte[] Layout { get; set; }
    }
}
