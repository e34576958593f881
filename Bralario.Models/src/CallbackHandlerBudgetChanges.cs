/*
 * Plain holder for a pair of decimals: a previous value and a current value.
 */
namespace Bralario.Models
{
    public class CallbackHandlerBudgetChanges
    {   
        public decimal PreviousValue { get; set; }        
        public decimal CurrentValue { get; set; }
    }
}
