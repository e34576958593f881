/*
 * Names one table within a template and holds its layout as a string for a given template version.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    public class WordTemplateTable
    {
        public long WordTemplateId { get; set; }
        public string TableName { get; set; }
        public long Version { get; set; }
        public string Layout { get; set; }
    }
}
