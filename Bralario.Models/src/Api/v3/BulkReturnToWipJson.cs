    /*
     * Request body that lists transaction ids and the one project they belong to; it has no logic
     * of its own.
     */
    using System.Collections.Generic;
    

    namespace Bralario.Models.Api.v3
    {
        public class BulkReturnToWipJson
        {
            public List<long> TransactionIds { get; set; }

            public long ProjectId { get; set; }
        }
    }
