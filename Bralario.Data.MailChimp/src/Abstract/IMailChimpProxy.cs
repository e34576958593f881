/*
 * Defines the member operations a MailChimp proxy offers: add or update, unsubscribe, look up by
 * email, and read members changed between two dates, either from the configured list or from a
 * given list.
 */
using Bralario.Data.MailChimp.Entities;
using System;
using System.Collections.Generic;

namespace Bralario.Data.MailChimp.Abstract
{
    public interface IMailChimpProxy
    {
        Entities.Member AddEmailToList(Entities.Member mailChimpMember);
        List<Entities.Member> GetMailChimpUpdates(DateTime fromDate, DateTime toDate);
        List<Entities.Member> GetMailChimpUpdatesByListId(DateTime fromDate, DateTime toDate, string listId);
        Entities.Member FindMemberByEmailAddress(string emailAddress);
        Entities.Member UnsubscribeMember(string emailAddress);
    }
}
