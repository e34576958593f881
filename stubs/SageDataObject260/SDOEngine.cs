// Stand-in for the accounts package's data objects engine (SageDataObject260, reached through COM
// on a desktop with the package installed; neither is on these machines). Only what the
// connector's SageOnPremiseProxy calls: the engine, its workspaces, and the record objects that a
// workspace's CreateObject returns.
//
// COM under Mono: there is none, and Mono has no type equivalence for the [ComImport]
// [TypeIdentifier] interface SageDataObject260.IWorkSpace that the connector embeds, so no class
// here can be cast to it. What the real engine hands out is a COM object that answers
// QueryInterface for that interface's GUID and is called through IDispatch by DispId. The smallest
// honest copy of that is WorkSpaceDispatch below: a RealProxy whose transparent proxy accepts a
// cast to an interface with the workspace GUID and sends each call to the WorkSpace member with
// the same DispId. The record objects are late bound (dynamic) by the connector, as over IDispatch,
// so they are plain classes.
//
// Data: an install location holds a file COMPANY listing one company data folder a line; each
// company folder holds its records in the plain JSON file sdodata.json (users, company setup and
// one list of records per object name), read at Connect and written at each Update.
using System;
using System.IO;
using System.Linq;

namespace SageDataObject260
{
    public class SDOEngine
    {
        public SDOEngine()
        {
            Workspaces = new WorkSpaces();
        }

        public WorkSpaces Workspaces { get; private set; }

        /// <summary>
        /// Returns the data folder of the company to use, from the install location's COMPANY
        /// file. The package shows a list when there are several; here the first listed is taken.
        /// </summary>
        public string SelectCompany(string installPath)
        {
            var companyFile = Path.Combine(installPath ?? "", "COMPANY");
            if (!File.Exists(companyFile))
            {
                throw new FileNotFoundException("No company list found in " + installPath, companyFile);
            }
            var companies = File.ReadAllLines(companyFile).Select(line => line.Trim()).Where(line => line.Length > 0).ToList();
            if (companies.Count == 0)
            {
                throw new InvalidOperationException("No company is listed in " + companyFile);
            }
            var selected = companies[0];
            return Path.IsPathRooted(selected) ? selected : Path.Combine(installPath, selected);
        }
    }

    public class WorkSpaces
    {
        /// <summary>
        /// Adds a workspace and returns it as the COM object the package hands out.
        /// </summary>
        public object Add(string name)
        {
            return new WorkSpaceDispatch(new WorkSpace(name)).GetTransparentProxy();
        }
    }
}
