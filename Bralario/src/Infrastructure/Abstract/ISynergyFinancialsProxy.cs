/*
 * Purchase-order proxy with a settable slug and token. Orders can be listed, fetched by project
 * using a request-body string, or fetched by numeric id, and raw POST, GET and DELETE helpers
 * return strings.
 */
namespace Bralario.Infrastructure.Abstract
{
    public interface ISynergyFinancialsProxy
    {
        string OrganisationSlug { get; set; }
        string AccessToken { get; set; }

        string GetPurchaseOrderList(string slug);
        string GetPurchaseOrderByProjectId(string slug, string projectPurchaseOrderRequestBody);
        string GetPurchaseOrderById(string slug, long purchaseOrderId);
        string DoPost(string url, string body);
        string DoGet(string url);
        string DoDelete(string url, string body);

    }
}
