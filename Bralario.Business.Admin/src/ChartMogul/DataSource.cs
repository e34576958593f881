/*
 * Holds data sources read from the service; the wrapper carries the data_sources array that
 * GetDataSources unwraps, and it stays an empty list when the key is absent.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Bralario.Data.ChartMogul
{
    public class DataSource
    {
        [JsonProperty("uuid")]
        public string Uuid { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }
    }

    public class DataSourceCollection
    {
        [JsonProperty("data_sources")]
        public List<DataSource> DataSources { get; set; } = new List<DataSource>();
    }
}
