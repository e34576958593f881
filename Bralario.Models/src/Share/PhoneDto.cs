/*
 * Empty internal class with no members, visible only inside its assembly.
 */
namespace Bralario.Models.Share
{
    internal class PhoneDTO
    {
    }
}
