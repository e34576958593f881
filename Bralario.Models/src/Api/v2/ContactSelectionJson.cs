/*
 * Shapes contacts into a flat record for contact-picker responses, either from a ContactSummary
 * through the generic CopyToNew helper or field by field from a Contact, where null parent and
 * card values become 0 or empty strings.
 */
using Bralario.L10n;
using Bralario.Infrastructure;

namespace Bralario.Models.Api.v2
{
    public class ContactSelectionJson
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Name { get; set; }
        public string TypeDisplay { get; set; }
        public long ParentContactID { get; set; }
        public string ParentContactName { get; set; }
        public int PersonnelCount { get; set; }
        public string Email { get; set; }
        public string ContactImageUrl { get; set; }
        public long ContactTypeId { get; set; }
        public string CardId { get; set; }



        public static ContactSelectionJson CopyToJson(ContactSummary model)
        {
            return model.CopyToNew<ContactSelectionJson>();
        }

         /// <summary>
         /// With isParent set, the contact's own name is replaced by the localized
         /// Strings.TheManager text, while Id and every other field still come from the contact.
         /// PersonnelCount and ContactImageUrl are not set and keep their defaults.
         /// </summary>
         public static ContactSelectionJson CopyContactToJson(Contact model, bool isParent = false)
        {
            return new ContactSelectionJson
            {
                Id = model.Id,
                Name = isParent ? Strings.TheManager : model.Name,
                TypeDisplay = model.TypeDisplay,
                OrganisationId = model.OrganisationId,
                ParentContactID = model.ParentContact == null ? 0 : model.ParentContact.Id,
                ParentContactName = model.ParentContact == null ? "" : model.ParentContact.Name,
                Email = model.Email,
                ContactTypeId = model.ContactTypeId,
                CardId = model.CardId == null ? "" : model.CardId
            };
        }
    }
}
