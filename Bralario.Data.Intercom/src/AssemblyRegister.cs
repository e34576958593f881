/*
 * Empty class with a public parameterless constructor; it holds no state or behaviour.
 */
namespace Bralario.Data.Intercom
{
    public class AssemblyRegister
    {
        public AssemblyRegister()
        {
        }
    }
}
