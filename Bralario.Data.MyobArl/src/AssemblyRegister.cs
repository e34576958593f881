/*
 * Lets the named test assembly use this assembly's internal types, such as MyobAuthentication.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Bralario.ConnectApi.MyobArl.Test")]
namespace Bralario.Data.MyobArl
{
    public class AssemblyRegister
    {
    }
}
