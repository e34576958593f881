using System;
using System.Collections.Generic;
using Bralario.Infrastructure.Concrete;

namespace Bralario.Models
{
    /// <summary>
    /// TODO
    /// </summary>
    public class UserProjectsCriteria : FilterCriteria
    {
    }
}
