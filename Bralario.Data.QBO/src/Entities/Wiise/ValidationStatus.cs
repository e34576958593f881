/*
 * Numbered by order: OK is 0, WARNING 1, ERROR 2.
 */
namespace Bralario.Data.QBO.Entities.Wiise
{
    public enum ValidationStatus
    {
        OK,
        WARNING,
        ERROR
    };
}
