/*
 * Declares two classes, TransactionQuery and TransactionQueryStaff, neither with any members.
 */
namespace Bralario.Models
{
    public class TransactionQuery
    {

    }

    public class TransactionQueryStaff
    {
    }
}
