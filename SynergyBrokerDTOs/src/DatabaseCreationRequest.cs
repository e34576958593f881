/*
 * Carries a database creation request as three settable string properties, naming the environment,
 * its slug and the data set.
 */
namespace SynergyBrokerDTOs
{
    public class DatabaseCreationRequest 
    {
        public string RequestingEnvironment { get; set; }
        public string RequestingEnvironmentSlug { get; set; }
        public string DataSetName { get; set; }
    }
}
