/*
 * Declares an empty public class with no members in the gateway's root namespace.
 */
namespace Bralario.Data.StripeGateway
{
    public class AssemblyRegister
    {
    }
}
