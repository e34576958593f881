using System.Collections.Generic;

namespace Bralario.Data.Xero_Net.Models
{
    /// <summary>
    /// What the service said of a record when it was last sent: its validation status with the
    /// errors and warnings that came back. The lists start empty.
    /// </summary>
    public class XeroCommon
    {
        public XeroCommon()
        {
            Errors = new List<XeroValidationError>();
            Warnings = new List<XeroWarning>();
        }

        public XeroValidationStatus ValidationStatus { get; set; }
        public List<XeroValidationError> Errors { get; set; }
        public List<XeroWarning> Warnings { get; set; }
    }

    public class XeroValidationError
    {
        public string Message { get; set; }
    }

    public class XeroWarning
    {
        public string Message { get; set; }
    }
}
