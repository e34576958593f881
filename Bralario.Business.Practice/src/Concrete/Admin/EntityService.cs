/*
 * Overwrites one field of a named entity through the database unit of work and then queues a staff
 * security message describing the change. UpdateEntity first reads the entity through GetEntity so
 * that the field's value before the update is known. It then writes the new value and builds the
 * template values for the queued message. The message reports the current user, the table, the id
 * name and value, the field, and both the new and the original value.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Data;
using Bralario.Data.Abstract;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure;
using System;
using System.Collections.Generic;
using System.Configuration;
using Bralario.Infrastructure.Concrete;
using Bralario.Business.Practice.Abstract;
using Bralario.Models.Common;
using Bralario.Models.Admin;
using System.Web;
using Bralario.Infrastructure.Abstract;
using Bralario.Models;

namespace Bralario.Business.Practice.Concrete.Admin
{
    public class EntityService : BaseService, IEntityService
    {
        private IDatabaseUnitOfWork _db;
        private IEmailQueueService _emailQueueService;
        private IUserIdentityService _identities;

        public EntityService(ICurrentUser currentUser, IDatabaseUnitOfWork db, IEmailQueueService emailQueueService, IUserIdentityService _identities) : base(currentUser)
        {
            _db = db;
            _emailQueueService = emailQueueService;
            this._identities = _identities;
        }

        public EntityData GetEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName)
        {
            return _db.Entities.GetEntity(entityName, idFieldName, idFieldValue, updatedFieldName);
        }

        public void UpdateEntity(string entityName, string idFieldName, string idFieldValue, string updatedFieldName, string updatedFieldNewValue)
        {
            // This read must come before UpdateEntity below: it captures
            // UpdatedFieldOriginalValue, the value used as "origValue" in FullMessage. Swapping
            // the two calls would report the new value as the original.
            var _entityData = GetEntity(entityName, idFieldName, idFieldValue, updatedFieldName);
            _db.Entities.UpdateEntity(entityName, idFieldName, idFieldValue, updatedFieldName, updatedFieldNewValue);

            // The same fixed recipient is used for every change; it reaches the queued message
            // only through the RecipientEmail template value.
            string recipient = "developer@vendor.example";

            // Dictionary values for the email template used in the QueueEmail method
            var templateValues = new Dictionary<string, Object>();
            templateValues.Add("entityName", entityName);
            templateValues.Add("idFieldName", idFieldName);
            templateValues.Add("idFieldValue", idFieldValue);
            templateValues.Add("updatedFieldName", updatedFieldName);
            templateValues.Add("updatedFieldNewValue", updatedFieldNewValue);
            templateValues.Add("current user", UserName);
            templateValues.Add("RecipientEmail", recipient);
            // The environment name comes from app settings; a missing key gives null, which
            // concatenates as an empty string, so the subject then ends with "on ".
            templateValues.Add("Subject", "Entity data was fixed on " + System.Configuration.ConfigurationManager.AppSettings["SynergyEnvironment"]);
            // Placeholders 0 to 6 follow the argument order: the user, the table, the id field
            // name and value, the updated field, the new value, and the original value read before
            // the update.
            templateValues.Add("FullMessage", string.Format("The user '{0}' has made the following change: <br/>table: '{1}' idname: '{2}' idValue: '{3}'<br/> updatedFieldName: '{4}', newValue: '{5}', origValue: '{6}'", UserName, entityName, idFieldName, idFieldValue, updatedFieldName, updatedFieldNewValue, _entityData.UpdatedFieldOriginalValue));
            // Dictionary.Add throws on a repeated key, so each key above must stay distinct.
            _emailQueueService.SendQueueEmail(WellKnownConstants.JobQueueType.Security_Message, templateValues, null, "Staff");
        }
    }
}
