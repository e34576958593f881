/*
 * Gives every model a validation status, written as an XML "status" attribute, plus lists of
 * validation errors and warnings.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Bralario.Data.QBO.Entities.Wiise
{
    public abstract class ModelBase
    {
        [XmlAttribute("status")]        
        public ValidationStatus ValidationStatus { get; set; }

        public List<ValidationError> ValidationErrors { get; set; }

        public List<Warning> Warnings { get; set; }
    }
}
