/*
 * Holds one row pairing a string legacy id, a table name and an organisation with a long key
 * value.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models.Models.Legacy
{
    public class KeyStringTranslation
    {
        public string Id { get; set; }

        public string LegacyIdString { get; set; }

        public string Table { get; set; }

        public long OrganisationId { get; set; }

        public long KeylongValue { get; set; }

    }
}
