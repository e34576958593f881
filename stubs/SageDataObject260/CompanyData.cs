// Stand-in storage for one company of the accounts package (see SDOEngine.cs): the plain JSON
// file sdodata.json in the company's data folder, holding its users and one list of records per
// data object name.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace SageDataObject260
{
    internal class CompanyData
    {
        public const string FileName = "sdodata.json";

        [JsonIgnore]
        public string File { get; private set; }

        public List<Dictionary<string, object>> Users { get; set; } = new List<Dictionary<string, object>>();

        public Dictionary<string, List<Dictionary<string, object>>> Tables { get; set; } = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);

        public static string FileIn(string path)
        {
            return Path.Combine(path ?? "", FileName);
        }

        public static CompanyData Load(string file)
        {
            var data = JsonConvert.DeserializeObject<CompanyData>(System.IO.File.ReadAllText(file)) ?? new CompanyData();
            data.File = file;
            var tables = new Dictionary<string, List<Dictionary<string, object>>>(StringComparer.OrdinalIgnoreCase);
            foreach (var table in data.Tables)
            {
                var rows = new List<Dictionary<string, object>>();
                foreach (var row in table.Value ?? new List<Dictionary<string, object>>())
                {
                    rows.Add(new Dictionary<string, object>(row, StringComparer.OrdinalIgnoreCase));
                }
                tables[table.Key] = rows;
            }
            data.Tables = tables;
            return data;
        }

        public List<Dictionary<string, object>> Table(string objectName)
        {
            List<Dictionary<string, object>> rows;
            if (!Tables.TryGetValue(objectName, out rows))
            {
                rows = new List<Dictionary<string, object>>();
                Tables[objectName] = rows;
            }
            return rows;
        }

        public void Save()
        {
            var temp = File + ".tmp";
            System.IO.File.WriteAllText(temp, JsonConvert.SerializeObject(this, Formatting.Indented));
            if (System.IO.File.Exists(File)) System.IO.File.Delete(File);
            System.IO.File.Move(temp, File);
        }
    }
}
