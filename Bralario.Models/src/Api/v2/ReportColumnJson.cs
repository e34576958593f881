/*
 * Exposes ReportDesignColumn under the API type name, adding no members.
 */
using Bralario.Infrastructure;
using Bralario.L10n;

namespace Bralario.Models.Api.v2
{
    public class ReportColumnJson : ReportDesignColumn
    {
    }
}
