/*
 * Holds an empty class whose only member is a no-op constructor.
 */
namespace Bralario.Data.Zendesk
{
    public class AssemblyRegister
    {
        public AssemblyRegister()
        {

        }
    }
}
