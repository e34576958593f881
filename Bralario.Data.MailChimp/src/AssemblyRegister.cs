/*
 * Lets the Bralario.Data.MailChimp.Tests assembly see this assembly's internal members; the class
 * itself is empty.
 */
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Bralario.Data.MailChimp.Tests")]
namespace Bralario.Data.MailChimp
{
    public class AssemblyRegister
    {
    }
}
