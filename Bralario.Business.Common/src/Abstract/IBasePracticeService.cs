/*
 * Declares lookups that return ListItem lists of industries, countries, roles and salutations;
 * roles and salutations are scoped by an organisation id, and activeOnly defaults to true.
 */
using Bralario.Infrastructure.Models;
using System.Collections.Generic;

namespace Bralario.Business.Common.Abstract
{
    public interface IBasePracticeService
    {
        IList<ListItem> GetIndustryItems(bool activeOnly = true);
        IList<ListItem> GetCountryItems();
        IList<ListItem> GetRoleItems(long organisationId, IEnumerable<long> selectedValues = null, bool activeOnly = true);
        ListItem GetRoleItem(long value);
        IList<ListItem> GetSalutationItems(long organisationId, bool activeOnly = true);
    }
}
