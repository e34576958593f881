/*
 * Reads project numbering settings from a legacy account database and returns one NumberConfig per
 * project prefix. A dated default entry is added first when the office's prefix counter is 1.
 * Every entry shares one number format, built from the divider, maximum number and zero-fill
 * parameters.
 */
using System;
using System.Collections.Generic;
using Bralario.Models.Admin.Legacy;
using Bralario.Models.Legacy;
using Bralario.Infrastructure;

namespace Bralario.Data.Concrete.Admin.Legacy
{
    public class LegacyProjectNumberRepository
    {
        public List<NumberConfig> Get(AccountConnection connection)
        {
            var data = new List<NumberConfig>();
            // These values stay as set here unless the matching query callback runs and overwrites
            // them.
            long defaultPrefix = 0;
            string divider = "";
            string maxNumber = "9999";
            bool fillZeros = true;
            // A null slug becomes an empty schema name, and closing brackets are doubled for the
            // bracketed identifier.
            var schema = (connection.Slug ?? "").Replace("]", "]]");

            connection.FirstRow($"select top 1 dPrefixCounter from [{schema}].offices", row =>
            {
                defaultPrefix = row.IntValue("dPrefixCounter");
            });
            connection.SynergyParameter("SYNERGY_SETTING_PROJECT_DIVIDER", row =>
            {
                divider = row.StringValue("dValue");
            });
            connection.SynergyParameter("SYNERGY_SETTING_PROJECT_NUMBER_MAX", row =>
            {
                maxNumber = row.StringValue("dValue");
            });
            connection.SynergyParameter("SYNERGY_SETTING_PROJECT_NUMBER_FILL_ZEROS", row =>
            {
                // Zero filling is on only when the value is y in either case; any other value
                // turns it off.
                fillZeros = row.StringValue("dValue").ToLower() == "y";
            });
            // Replace turns "9999" into "0000". Without zero filling, the lambda turns that into
            // "####", drops the last character to get "###", and passes it to Suffix with "0". The
            // divider is then handed to Prefix.
            var numberFormat = maxNumber.Replace("9", "0").When(() => !fillZeros, s => s.Replace("0", "#").Substring(0, s.Length - 1).Suffix("0", true)).Prefix(divider, true);
            // A prefix counter of 1 adds a default config with Id 1 and the literal prefix "- yyyy
            // -" ahead of the table's prefixes.
            if (defaultPrefix == 1)
            {
                data.Add(new NumberConfig
                {
                    Id = 1,
                    Prefix = "- yyyy -",
                    IsDefault = true,
                    IsActive = true,
                    Format = numberFormat
                });
            }
            // Each ProjectPrefix row becomes a config, marked as default when its dCounter equals
            // the office's dPrefixCounter; these entries leave Id at its default.
            connection.ForEachRow("select * from [" + schema + "].ProjectPrefix", row =>
            {
                data.Add(new NumberConfig
                {
                    Prefix = row.StringValue("dPrefix"),
                    IsDefault = (row.IntValue("dCounter")) == defaultPrefix,
                    Format = numberFormat,
                    IsActive = row.BooleanValue("dActive")
                });
            });

            return data;
        }
    }
}
