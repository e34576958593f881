/*
 * Declares an empty class whose only member is a parameterless constructor.
 */
namespace Bralario.Data.Office
{
    public class AssemblyRegister
    {
        public AssemblyRegister()
        {
        }
    }
}
