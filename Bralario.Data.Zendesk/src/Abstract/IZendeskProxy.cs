/*
 * Contract for a Zendesk client: open a connection first, then sync one organisation and
 * afterwards its users using the returned organisation id.
 */
using Bralario.Data.Zendesk.Entities;
using System.Collections.Generic;

namespace Bralario.Data.Zendesk.Abstract
{
    public interface IZendeskProxy
    {
        bool CreateApiConnection(string zendeskUrl, string username, string apiToken, string locale);        

        long AddOrUpdateOrganistaion(Organisation organisation);

        void AddOrUpdateUsers(long organisation_id, List<User> users);
    }
}
