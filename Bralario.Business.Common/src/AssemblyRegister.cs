/*
 * Declares an empty class with a parameterless constructor that does nothing.
 */
namespace Bralario.Business.Common
{
    public class AssemblyRegister
    {
        #region Constructor

        public AssemblyRegister()
        {
        }

        #endregion
    }
}
