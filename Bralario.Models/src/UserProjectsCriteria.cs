using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// Paging and filter for the projects a user works on, across their organisations.
    /// </summary>
    public class UserProjectsCriteria : FilterCriteria
    {
    }
}
