/*
 * Holds one line of a prorata split: an id, a description, an input Value and a Result, with flags
 * for locked and balance lines and an optional transaction type.
 */
using System.Web;

namespace Bralario.Models
{
    public class ProrataLine
    {
        /// <summary>
        /// Leaves every field at its default, so Result stays 0 even if Value is set later.
        /// </summary>
        public ProrataLine()
        {

        }

        /// <summary>
        /// Each overload copies value into both Value and Result and sets IsBalanceLine false; for
        /// example (7, "Fees", 1200m) gives Value 1200, Result 1200, IsLocked false and
        /// TransactionTypeId 0.
        /// </summary>
        public ProrataLine(long id, string description, decimal value)
        {
            this.Id = id;
            this.Description = description;
            this.Value = value;
            this.Result = value;
            this.IsLocked = false;
            this.IsBalanceLine = false;
        }

        public ProrataLine(long id, string description, decimal value, int transactionTypeId)
        {
            this.Id = id;
            this.Description = description;
            this.Value = value;
            this.Result = value;
            this.IsLocked = false;
            this.IsBalanceLine = false;
            this.TransactionTypeId = transactionTypeId;
        }

        /// <summary>
        /// Only the overloads taking transactionTypeId set it, so this one leaves it 0.
        /// </summary>
        public ProrataLine(long id, string description, decimal value, bool isLocked)
        {
            this.Id = id;
            this.Description = description;
            this.Value = value;
            this.Result = value;
            this.IsLocked = isLocked;
            this.IsBalanceLine = false;
        }

        public ProrataLine(long id, string description, decimal value, bool isLocked, int transactionTypeId)
        {
            this.Id = id;
            this.Description = description;
            this.Value = value;
            this.Result = value;
            this.IsLocked = isLocked;
            this.IsBalanceLine = false;
            this.TransactionTypeId = transactionTypeId;
        }

        public long Id { get; set; }
        public string Description { get; set; }
        public decimal Value { get; set; }
        public bool IsLocked { get; set; }
        public decimal Result { get; set; }
        public bool IsBalanceLine { get; set; }
        public int TransactionTypeId { get; set; }

    }
}
