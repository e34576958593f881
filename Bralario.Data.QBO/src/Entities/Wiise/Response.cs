/*
 * Wraps a JSON list reply: "@odata.count" fills OdataCount, and Value holds the endpoint models of
 * type T.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities.Wiise
{
    [Serializable]
    public class Response<T> where T : EndpointModelBase
    {
        [JsonProperty(PropertyName = "@odata.count")]
        public int OdataCount { get; set; }

        public List<T> Value { get; set; }
    }
}
