// Stand-in for the MYOB AccountRight SDK (not served here): the base of the version 2 records and
// the links one record holds to another.
using System;

namespace MYOB.AccountRight.SDK.Contracts.Version2
{
    public class BaseEntity
    {
        public Guid UID { get; set; }
        public Uri URI { get; set; }
        public string RowVersion { get; set; }
    }

    public class BaseLink
    {
        public Guid UID { get; set; }
        public Uri URI { get; set; }
    }

    public class CardLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class SupplierLink : CardLink
    {
    }

    public class AccountLink : BaseLink
    {
        public string Name { get; set; }
        public string DisplayID { get; set; }
    }

    public class TaxCodeLink : BaseLink
    {
        public string Code { get; set; }
    }

    public class JobLink : BaseLink
    {
        public string Number { get; set; }
        public string Name { get; set; }
    }

    public class CategoryLink : BaseLink
    {
        public string DisplayID { get; set; }
        public string Name { get; set; }
    }
}
