/*
 * Adds and lists text audit entries for a contact. AddForMigration differs from Add in two ways:
 * it takes an explicit DateTime, and it returns the ContactAudit it creates instead of void.
 */
using System;
using System.Collections.Generic;
using Bralario.Models;

namespace Bralario.Data.Abstract
{
    public interface IContactAuditRepository
    {
        void Add(long organisationId, long ContactId, string userName, string userFullname, string text);
        ContactAudit AddForMigration(long organisationId, long contactId, string userName, string userFullname, string text, DateTime date);
        IList<ContactAudit> All(long organisationId, long ContactId);
    }
}
