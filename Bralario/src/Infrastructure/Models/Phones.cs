/*
 * Groups phone numbers and three 100-character handle fields into a complex type, so its columns
 * are stored with the owning entity rather than in a table of their own. Each property fixes its
 * column name and maximum length, and takes its label from the Strings resources. HasPhones
 * reports whether any of the main numbers is filled.
 */
using Bralario.L10n;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Infrastructure.Models
{
    /// <summary>
    /// Handling phones/mobiles/etc
    /// </summary>
    [ComplexType]
    public class Phones
    {
        public Phones()
        {
        }

        #region Fields

        /// <summary>
        /// The column names match the property names, so renaming a property keeps the same stored
        /// column.
        /// </summary>
        [Column("Mobile"), MaxLength(20)]
        [Display(ResourceType = typeof(Strings), Name = "Mobile")]
        public string Mobile { get; set; }

        [Column("Phone"), MaxLength(20)]
        [Display(ResourceType = typeof(Strings), Name = "Phone")]
        public string Phone { get; set; }

        [Column("Phone2"), MaxLength(20)]
        [Display(ResourceType = typeof(Strings), Name = "Phone2")]
        public string Phone2 { get; set; }

        /// <summary>
        /// Phone3 to Phone6 allow 50 characters, against 20 for Mobile, Phone and Phone2.
        /// </summary>
        [Column("Phone3"), MaxLength(50)]
        [Display(ResourceType = typeof(Strings), Name = "Phone3")]
        public string Phone3 { get; set; }

        [Column("Phone4"), MaxLength(50)]
        [Display(ResourceType = typeof(Strings), Name = "Phone4")]
        public string Phone4 { get; set; }

        [Column("Phone5"), MaxLength(50)]
        [Display(ResourceType = typeof(Strings), Name = "Phone5")]
        public string Phone5 { get; set; }

        [Column("Phone6"), MaxLength(50)]
        [Display(ResourceType = typeof(Strings), Name = "Phone6")]
        public string Phone6 { get; set; }

        [Column("SkypeName"), MaxLength(100)]
        [Display(ResourceType = typeof(Strings), Name = "SkypeName")]
        public string SkypeName { get; set; }

        [Column("Twitter"), MaxLength(100)]
        [Display(ResourceType = typeof(Strings), Name = "Twitter")]
        public string Twitter { get; set; }

        [Column("LinkedIn"), MaxLength(100)]
        [Display(ResourceType = typeof(Strings), Name = "LinkedIn")]
        public string LinkedIn { get; set; }

        #endregion Fields

        #region Properties

        /// <summary>
        /// Computed on each read: true when Mobile, Phone, Phone2 or Phone3 is non-empty. Phone4 to
        /// Phone6 and the handle fields are not checked, so an instance with only Phone4 set
        /// reports false.
        /// </summary>
        public bool HasPhones
        {
            get
            {
                if (!string.IsNullOrEmpty(Mobile)) return true;
                if (!string.IsNullOrEmpty(Phone)) return true;
                if (!string.IsNullOrEmpty(Phone2)) return true;
                if (!string.IsNullOrEmpty(Phone3)) return true;
                return false;
            }
        }

        #endregion Properties
    }
}
