namespace Bralario.Data
{
    /// <summary>
    /// Empty type with no members shown; it carries nothing beyond its name and location in the
    /// Bralario.Data namespace.
    /// </summary>
    public class AssemblyRegister
    {
    }
}
