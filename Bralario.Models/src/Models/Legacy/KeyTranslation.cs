/*
 * Holds one row pairing a numeric legacy id, a table name and an organisation with both a string
 * key value and a long key value.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations.Schema;
using System.ComponentModel.DataAnnotations;


namespace Bralario.Models.Models.Legacy
{
    public class KeyTranslation
    {
        public string Id { get; set; }

        public long LegacyId { get; set; }

        public string Table { get; set; }

        public long OrganisationId { get; set; }

        public string KeyStringValue { get; set; }

        public long KeylongValue { get; set; }
    }
}
