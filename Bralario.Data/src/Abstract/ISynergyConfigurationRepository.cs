/*
 * Declares a lookup from a string key to a string configuration value.
 */
namespace Bralario.Data.Abstract
{
    public interface ISynergyConfigurationRepository
    {
        string GetKeyValue(string key);
    }
}
