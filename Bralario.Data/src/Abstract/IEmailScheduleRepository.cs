/*
 * Declares the queue for outgoing email: merged messages take a template and a send-after time,
 * standalone messages take an EmailSend or a plain address, subject and body, and Send passes the
 * queue to an IEmailSender. ChangeContentBuilder swaps the IEmailContentBuilder that is used.
 */
using Bralario.Models;
using System;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Data.Abstract
{
    public interface IEmailScheduleRepository
    {
        void ChangeContentBuilder(IEmailContentBuilder contentBuilder);
        void ScheduleForMerged(string template, string email, string body, DateTime dateTimeSendAfter);
        void ScheduleForStandalone(EmailSend emailSend);
        void ScheduleForStandalone(string email, string subject, string body);
        void Send(IEmailSender mailSender);
    }
}
