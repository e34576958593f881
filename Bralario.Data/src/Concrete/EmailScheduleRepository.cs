/*
 * Queues outgoing emails as table rows, then later sends them and deletes them. Standalone rows
 * carry a fixed template value and their own subject. Merged rows carry a template, an address and
 * a body fragment. Send reads all due rows of both kinds and mails each standalone row alone. It
 * then groups the merged rows by template and address, so the content builder can build one
 * subject and body per group.
 */
using System;
using Bralario.Infrastructure.Abstract;
using Bralario.Infrastructure.Concrete;
using Bralario.Infrastructure.Models;
using Microsoft.WindowsAzure.Storage.Table;
using Bralario.Data.Abstract;
using System.Collections.Generic;
using System.Linq;
using Bralario.Models;

namespace Bralario.Data.Concrete
{
    public class EmailScheduleRepository : TableStorageRepository<EmailSchedule>,  IEmailScheduleRepository
    {
        public EmailScheduleRepository(CloudTable table) : base(table)
        {
            _contentBuilder = new DefaultContentBuilder();
        }

        /// <summary>
        /// Starts as a DefaultContentBuilder. ChangeContentBuilder replaces it, and only Send reads
        /// it, so a swap takes effect at the next Send.
        /// </summary>
        private IEmailContentBuilder _contentBuilder;


        public void ChangeContentBuilder(IEmailContentBuilder contentBuilder)
        {
            _contentBuilder = contentBuilder;
        }

        /// <summary>
        /// Stores a single fragment. Fragments for the same template and address are joined only at
        /// Send, so three rows for one pair become one message.
        /// </summary>
        public void ScheduleForMerged
            (string template
            , string email
            , string body
            , DateTime dateTimeSendAfter)
        {
            var item = new EmailSchedule();
            item.Template = template;
            item.Email = email;
            item.SendAfter = RowKey.InverseTimeTick(dateTimeSendAfter);
            item.Body = body;            
            item.DateScheduled = dateTimeSendAfter;
            this.Add(item);
        }

        /// <summary>
        /// Template value that marks a row as standalone. Send splits its two queries on it.
        /// </summary>
        private const string _standalone = "standalone";

        public void ScheduleForStandalone(EmailSend emailSend)
        {
            ScheduleForStandalone(emailSend.Email, emailSend.Title, emailSend.Content);
        }

        /// <summary>
        /// Uses the current UTC time as the send-after moment, so the row falls before the cutoff
        /// of any later Send.
        /// </summary>
        public void ScheduleForStandalone(string email, string subject, string body)
        {
            var dateTimeSendAfter = DateTime.UtcNow;
            var item = new EmailSchedule();
            item.Template = _standalone;
            item.Email = email;
            item.SendAfter = RowKey.InverseTimeTick(dateTimeSendAfter);
            item.Subject = subject;
            item.Body = body;            
            item.DateScheduled = dateTimeSendAfter;
            this.Add(item);
        }

        public void Send(IEmailSender mailSender)
        {
            var dtNow = DateTime.UtcNow;

            // definitely fetch
            var standalones = this
                .QueryFilter(TableKeyFilter.DateLessThan(_standalone, dtNow))
                .ToList();

            // definitely fetch
            var merged = this
                .QueryFilter(TableKeyFilter.DateLessThanAndNotPartitionKey(_standalone, dtNow))
                .ToList();

            // Both queries were turned into lists above, so removals run only after all reads
            // finish. Each row is removed after its own send, so a send that throws leaves that
            // row and the later rows stored.
            foreach (var item in standalones)
            {
                mailSender.SendHTML(0,"", item.Email, item.Subject, item.Body);
                this.Remove(item);
            }

            var grouppedMerged = merged
                .GroupBy(e => new { e.Template, e.Email})
                .Select(scm => new EmailScheduleMerged()
                {
                    Template = scm.Key.Template,
                    Email = scm.Key.Email,
                    Items = scm.ToList()                    
                })
                .ToList();
                
            foreach (var item in grouppedMerged)
            {
                // Subject and body are built once for the whole group, and the group's rows are
                // removed only after the send returns.
                mailSender.SendHTML(0, "", item.Email, _contentBuilder.GetSubject(item), _contentBuilder.GetMergedBody(item));
                foreach(var i in item.Items)
                {
                    this.Remove(i);
                }
            }
        }
    }
}
