/*
 * Subclasses of the entity types that each add a string list named ValidationErrors. Because the
 * name matches, this list hides the inherited list of QboValidationError. Inherited members such
 * as AddValidationError and AnyValidationErrors still use the base list. Reads through these
 * derived types see the new list, which starts null.
 */
using System.Collections.Generic;

namespace Bralario.Data.QBO.Entities {
    public class DeprecatedQboContact : StdConnectContact {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboSupplier : StdConnectSupplier {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboCredit : StdConnectCredit {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboPayment : StdConnectPayment {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboItem : StdConnectItem {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboBill : StdConnectBill {
        public List<string> ValidationErrors { get; set; }
    }

    public class DeprecatedQboInvoice : StdConnectInvoice {
        public List<string> ValidationErrors { get; set; }
    }

}
