/*
 * Contract for sending company and user records to Intercom, with an access token the caller can
 * set.
 */
using Bralario.Data.Intercom.Entities;
using System.Collections.Generic;

namespace Bralario.Data.Intercom.Abstract
{
    public interface IIntercomProxy
    {        
        string AccessToken { get; set; }
        string AddOrUpdateOrganisation(Company company);
        void AddOrUpdateUsers(List<User> users);
    }
}
