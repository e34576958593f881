using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace Bralario.Models
{
    /// <summary>
    /// Entity Framework entity for one invoice contact row.
    /// </summary>
    public class InvoiceContact : NoOrganisationID
    {
    }
}
