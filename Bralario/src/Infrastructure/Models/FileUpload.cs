/*
 * Upload form fields; the Display attributes label two of them, while FilePath shows under its
 * property name.
 */
using System.ComponentModel.DataAnnotations;

namespace Bralario.Infrastructure.Models
{
    public class FileUpload
    {
        [Display(Name = "File Context")]
        public string FileContext { get; set; }

        [Display(Name = "Container")]
        public string FileContainer { get; set; }

        public string FilePath { get; set; }
    }
}
