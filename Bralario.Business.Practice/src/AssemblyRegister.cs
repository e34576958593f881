/*
 * Declares an empty public class, with no members, in the business practice namespace.
 */
namespace Bralario.Business.Practice
{
    public class AssemblyRegister 
    {
    }
}
