/*
 * Holds the settings the connector needs to reach the broker and a Sage company data set; the
 * constructor gives every property a default, which Program.ReadConfiguration then overwrites from
 * the executable's appSettings.
 */
using System;

namespace Bralario.Connect.OnPremise
{
    public class Configuration
    {
        public Configuration()
        {
            this.brokerUrl = "https://broker.example";
            this.CompanyName = "mycompany";
            this.Guid = "1";
            this.BasePath= @"C:\ProgramData\Sage\Accounts\2020";
            this.UserName = "app1";
            this.Password = "ABCD1234";
            this.SelectedCompanyPath = @"E:\SAGEDATA\ACCDATA\";
            this.SageVersion = "26";
        }

        /// <summary>
        /// Used in log lines; it shows five of the eight properties and leaves out UserName,
        /// Password and SageVersion.
        /// </summary>
        public override string ToString()
        {
            return $"Configuration: BrokerUrl: {this.brokerUrl} Guid: {this.Guid} basePath {this.BasePath} Selected Path {this.SelectedCompanyPath} companyName {this.CompanyName}";
        }

        public string brokerUrl { get; set; }
        public string CompanyName { get; set; }
        public string UserName { get; set;  }
        public string Password { get; set; }
        public string Guid { get; set; }
        public string BasePath { get; set; }
        public string SageVersion { get; set; }
        public string SelectedCompanyPath { get; set; }
    }
}
