/*
 * Adds, edits, soft-deletes and flags Document rows through the Entity Framework context, and
 * resets statistics for the projects and contacts the documents belong to. An imported email
 * becomes a header document with a new EmailId and one version that holds the sender, subject and
 * recipients. Each attachment becomes its own document that reuses the header's EmailId, which is
 * how DeleteById finds the whole group. No method here calls save, so changes are only staged on
 * Context and the caller must commit them. Whenever a document changes, any non-zero project,
 * staff or contact id it carries has its statistics reset through _databaseUnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Entity;
using System.Linq;
using System.Globalization;
using Bralario.Data.Abstract;
using System.Security.Principal;
using Bralario.Infrastructure.Concrete;
using Bralario.Models;
using Bralario.Data.Office.Entities;
using Bralario.Identity.Abstract;
using Bralario.Infrastructure.Models;

namespace Bralario.Data.Concrete
{
	/// <summary>
	/// Documents data repository class derived from <see cref="EfRepository"/> base class.
	/// </summary>
	/// <seealso cref="EfRepository"/>
	public partial class DocumentsRepository : 
		EfRepository<IPracticeDbContext, Document>,
		IDocumentsRepository
	{
		/// <summary>
		/// Builds the header document for an imported email together with its single version, whose
		/// recipient rows come from the To and CC lists. The returned document is staged on the
		/// context and has not yet been saved.
		/// </summary>
		public Document AddNewEmail(
			long organisationId, 
			long projectId, 
			FileDetails fileDetails,
			long? folderId,
			long? securityLevelId,
			OutlookEmail email)
		{

			// EmailHeader true and a new GUID EmailId make this row the anchor that
			// AddNewEmailAttachment later copies onto each attachment.
			var document = new Document
			{
				OrganisationId = organisationId,
				ProjectId = projectId,
				ContactId = null,
				StaffId = null,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				Extension = fileDetails.Extension,
				BlobContainerName = fileDetails.BlobContainerName,
				IsActive = true,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				FileCreatedDate = DateTime.UtcNow,
				Versions = 1,
				FolderId = folderId,
				SecurityLevelId = securityLevelId,
				VersionsToKeep = 0,
				EmailId = Guid.NewGuid().ToString(),
				EmailHeader = true
			};


			// Each address falls back to the display name when no email address is present, so
			// Email may hold a name instead of an address.
			var documentVersion = new DocumentVersion
			{
				OrganisationId = organisationId,
				Active = true,
				FilePath = fileDetails.Location,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				UniqueName = fileDetails.UniqueName,
				Version = fileDetails.Version,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				Extension = fileDetails.Extension,
				CheckInDate = DateTime.UtcNow,
				EmailFromAddress = email.FromAddress.EmailAddress ?? email.FromAddress.DisplayName,
				EmailSubject = email.Subject,
				EmailAttachmentsCount = email.AttachmentCount,
				EmailConversationId = email.ConversationId,
				EmailMessageId = email.InternetMessageId,
				EmailDisplayName = GetDisplayName(email.FromAddress),
				EmailDate = email.CreatedDate ?? DateTime.UtcNow,
				DocumentEmailAddresses = new List<DocumentEmailAddress>()
			};

			// To recipients are stored with ToAddress true and CCAddress false, and CC recipients
			// below with the opposite flags, so one collection holds both kinds.
			email.ToAddress.ForEach(address =>
			{
				var recipient = new DocumentEmailAddress
				{
					OrganisationId = organisationId,
					ToAddress = true,
					CCAddress = false,
					Email = address.EmailAddress ?? address.DisplayName,
					DisplayName = GetDisplayName(address)					
				};

				documentVersion.DocumentEmailAddresses.Add(recipient);
			});

			email.CCAddress.ForEach(address =>
			{
				var recipient = new DocumentEmailAddress
				{
					OrganisationId = organisationId,
					ToAddress = false,
					CCAddress = true,
					Email = address.EmailAddress ?? address.DisplayName,
					DisplayName = GetDisplayName(address)
				};

				documentVersion.DocumentEmailAddresses.Add(recipient);
			});



			// Adds the mailbox owner as a To recipient only when no stored recipient matches their
			// address and they are not the sender. For example, if the user was only in CC, no row
			// is added; if they sent the mail, no row is added; otherwise they get a To row. The
			// match compares the stored Email, which may be a display name, against
			// UserAddress.EmailAddress.
			if (documentVersion.DocumentEmailAddresses.Where(address => address.Email == email.UserAddress.EmailAddress).FirstOrDefault() == null && email.FromAddress.EmailAddress != email.UserAddress.EmailAddress)
			{
				documentVersion.DocumentEmailAddresses.Add(new DocumentEmailAddress
				{
					OrganisationId = organisationId,
					ToAddress = true,
					CCAddress = false,
					Email = email.UserAddress.EmailAddress ?? email.UserAddress.DisplayName,
					DisplayName = GetDisplayName(email.UserAddress)
				});
			}

			document.DocumentVersions = new List<DocumentVersion> { documentVersion };

			// DbSet.Add marks the whole graph as Added: the document, its version and every
			// recipient row.
			Context.Documents.Add(document);

			// GetValueOrDefault(0) treats null and zero alike, so the reset runs only for a real
			// project id.
			if (document.ProjectId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Projects.ResetStatistics(organisationId, document.ProjectId.GetValueOrDefault(0));
			}

			if (document.StaffId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.StaffId.GetValueOrDefault(0));
			}

			if (document.ContactId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.ContactId.GetValueOrDefault(0));
			}

			return document;
		}

		/// <summary>
		/// Stores one email attachment as its own document. It links to the header through
		/// emailDocument.EmailId, which the caller must pass from AddNewEmail or an existing
		/// header.
		/// </summary>
		public Document AddNewEmailAttachment(
			long organisationId,
			long projectId,
			FileDetails fileDetails,
			long? folderId,
			long? securityLevelId,
			OutlookEmail email,
			Document emailDocument)
		{

			// EmailHeader false marks this row as a member of the group, so deleting it alone does
			// not cascade to the other documents that share its EmailId.
			var document = new Document
			{
				OrganisationId = organisationId,
				ProjectId = projectId,
				ContactId = null,
				StaffId = null,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				Extension = fileDetails.Extension,
				BlobContainerName = fileDetails.BlobContainerName,
				IsActive = true,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				FileCreatedDate = DateTime.UtcNow,
				Versions = 1,
				FolderId = folderId,
				SecurityLevelId = securityLevelId,
				VersionsToKeep = 0,
				EmailId = emailDocument.EmailId,
				EmailHeader = false
			};


			// The version copies the email's metadata but no recipient rows; those are kept only
			// on the header's version.
			var documentVersion = new DocumentVersion
			{
				OrganisationId = organisationId,
				Active = true,
				FilePath = fileDetails.Location,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				UniqueName = fileDetails.UniqueName,
				Version = fileDetails.Version,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				Extension = fileDetails.Extension,
				CheckInDate = DateTime.UtcNow,
				EmailFromAddress = email.FromAddress.EmailAddress ?? email.FromAddress.DisplayName,
				EmailSubject = email.Subject,
				EmailAttachmentsCount = email.AttachmentCount,
				EmailConversationId = email.ConversationId,
				EmailMessageId = email.InternetMessageId,
				EmailDisplayName = String.IsNullOrWhiteSpace(email.FromAddress.DisplayName) ? email.FromAddress.EmailAddress : email.FromAddress.DisplayName,
				EmailDate = email.CreatedDate ?? DateTime.UtcNow,
				DocumentEmailAddresses = new List<DocumentEmailAddress>()
			};


			document.DocumentVersions = new List<DocumentVersion> { documentVersion };

			Context.Documents.Add(document);

			if (document.ProjectId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Projects.ResetStatistics(organisationId, document.ProjectId.GetValueOrDefault(0));
			}

			if (document.StaffId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.StaffId.GetValueOrDefault(0));
			}

			if (document.ContactId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.ContactId.GetValueOrDefault(0));
			}

			return document;
		}

		/// <summary>
		/// General upload path for project, contact or staff documents. It can take Outlook message
		/// details and an explicit revision label.
		/// </summary>
		public Document AddNewDocument(
			long organisationId, 
			long? projectId, 
			long? contactId, 
			long? staffId, 
			FileDetails fileDetails,
			long? folderId,
			long? securityLevelId,
			OutlookMessageDetailsModel messageDetails = null,
			string revision = null)
		{
			var document = new Document
			{
				OrganisationId = organisationId,
				ProjectId = projectId,
				ContactId = contactId,
				StaffId = staffId,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				Extension = fileDetails.Extension,
				BlobContainerName = fileDetails.BlobContainerName,
				IsActive = true,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				FileCreatedDate = DateTime.UtcNow,
				Versions = 1,
				FolderId = folderId,
				SecurityLevelId = securityLevelId,
				VersionsToKeep = 0
			};


			// An empty or whitespace revision defaults to the numeric version formatted with the
			// invariant culture, so Version 3 gives Revision "3" whatever the server locale.
			var version = new DocumentVersion
			{
				OrganisationId = organisationId,
				Active = true,
				FilePath = fileDetails.Location,
				FileSize = fileDetails.Size,
				Name = fileDetails.FileNameWithoutExtension,
				UniqueName = fileDetails.UniqueName,
				Version = fileDetails.Version,
				Revision = string.IsNullOrWhiteSpace(revision) ? fileDetails.Version.ToString(CultureInfo.InvariantCulture) : revision,
				CreatedBy = Context.CurrentUser.UserName,
				CreatedDate = DateTime.UtcNow,
				Extension = fileDetails.Extension,
				CheckInDate = DateTime.UtcNow,
			};

			// When message details are given, the recipients are flattened into one
			// comma-separated EmailToAddress string instead of DocumentEmailAddress rows.
			if (messageDetails != null)
			{
				version.EmailFromAddress = messageDetails.Sender.Email != null ? messageDetails.Sender.Email : messageDetails.Sender.FullName;
				version.EmailSubject = messageDetails.Subject;
				version.EmailAttachmentsCount = messageDetails.AttachmentCount;
				int recipientCount = 0;
				// EmailToAddress starts null, and += on a null string concatenates as empty. The
				// counter only adds a separator before the second and later entries, so two
				// recipients "a@x" and "Bob" give "a@x, Bob".
				messageDetails.Recipients.ForEach(a =>
				{
					if (recipientCount > 0)
					{
						version.EmailToAddress += ", ";
					}

					version.EmailToAddress += a.Email != null ? a.Email : a.FullName;
					recipientCount++;
				});
			}

			document.DocumentVersions = new List<DocumentVersion>();
			document.DocumentVersions.Add(version);

			Context.Documents.Add(document);

			if (document.ProjectId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Projects.ResetStatistics(organisationId, document.ProjectId.GetValueOrDefault(0));
			}

			// The null checks mean the same as GetValueOrDefault(0) != 0 alone, because a null id
			// already yields 0.
			if (document.StaffId != null && document.StaffId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.StaffId.GetValueOrDefault(0));
			}

			if (document.ContactId != null && document.ContactId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(organisationId, document.ContactId.GetValueOrDefault(0));
			}

			return document;
		}

		/// <summary>
		/// Returns the active share rows for one document, filtered only by document id.
		/// Organisation, Document and Contact are eagerly loaded so callers can read them after the
		/// query runs.
		/// </summary>
		public List<DocumentShare> GetSharedContactsByDocumentId(long id)
		{
			return Context.DocumentShares.Include(o => o.Organisation)
									.Include(o => o.Document)
									.Include(o => o.Contact)
									.Where(o => o.DocumentId == id && o.Active == true).ToList();
		}

		/// <summary>
		/// Stages the given entity exactly as supplied, with no defaults, versions or statistics
		/// reset, unlike the AddNew methods.
		/// </summary>
		public Document Create(Document document)
		{
			return Context.Documents.Add(document);
		}

		/// <summary>
		/// Copies only SecurityLevelId, FolderId, Name, Description and VersionsToKeep onto the
		/// stored row, found by organisation and id. Every other field on the passed entity is
		/// ignored. Returns null when no row matches.
		/// </summary>
		public Document Update(Document document)
		{

			var documentExists = Context.Documents.Where(o => o.OrganisationId == document.OrganisationId && o.Id == document.Id).FirstOrDefault();

			if (documentExists != null)
			{
				documentExists.SecurityLevelId = document.SecurityLevelId;
				documentExists.FolderId = document.FolderId;
				documentExists.Name = document.Name;
				documentExists.Description = document.Description;
				documentExists.VersionsToKeep = document.VersionsToKeep;

			}

			if (documentExists == null)
			{
				return null;
			}

			// Statistics are reset from the stored row's ids, not from the ones passed in, since
			// those ids are never copied.
			if (documentExists.ProjectId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Projects.ResetStatistics(documentExists.OrganisationId, documentExists.ProjectId.GetValueOrDefault(0));
			}

			if (documentExists.StaffId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(documentExists.OrganisationId, documentExists.StaffId.GetValueOrDefault(0));
			}

			if (documentExists.ContactId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(documentExists.OrganisationId, documentExists.ContactId.GetValueOrDefault(0));
			}
			return documentExists;
		}


		/// <summary>
		/// Flips IsCarouselImage on the matching document and returns it, or returns null when the
		/// organisation and id do not match a row.
		/// </summary>
		public Document ToggleCarousel(long organisationId, long id)
		{
			var documentExists = Context.Documents.Where(o => o.Id == id && o.OrganisationId == organisationId).FirstOrDefault();

			if (documentExists != null)
			{
				documentExists.IsCarouselImage = !documentExists.IsCarouselImage;
			}

			return documentExists;
		}


		/// <summary>
		/// Deletes document by id.
		/// </summary>
		public Document DeleteById(long organisationId, long id)
		{
			// Soft delete: the row stays in the table but is marked inactive, moved out of its
			// folder, and has its versions deactivated.
			var entity = Context.Documents.Where(o => o.OrganisationId == organisationId && o.Id == id).FirstOrDefault();

			if (entity == null)
			{
				return null;
			}

			SetDocumentAndVersionsActiveStatus(entity);

			// For an email header, every document sharing its EmailId is also deactivated, which
			// covers each attachment and the header itself a second time. Deleting an attachment
			// does not reach the header.
			if (entity.EmailHeader)
			{
				Context.Documents.Where(a => a.EmailId == entity.EmailId).ToList().ForEach(delegate (Document relatedAttachement) {
					SetDocumentAndVersionsActiveStatus(relatedAttachement);			
				});
			}
	

			if (entity.ProjectId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Projects.ResetStatistics(entity.OrganisationId, entity.ProjectId.GetValueOrDefault(0));
			}

			if (entity.StaffId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.StaffId.GetValueOrDefault(0));
			}

			if (entity.ContactId.GetValueOrDefault(0) != 0)
			{
				_databaseUnitOfWork.Contacts.ResetStatistics(entity.OrganisationId, entity.ContactId.GetValueOrDefault(0));
			}

			return entity;
		}

		/// <summary>
		/// With the default arguments this deactivates the document and all its versions and clears
		/// FolderId to null. A null entity is ignored. The loop reads DocumentVersions, so that
		/// collection must be loaded or loadable when this is called.
		/// </summary>
		private static void SetDocumentAndVersionsActiveStatus(Document entity, bool active = false, long? folderId = null)
		{
			if (entity == null)
			{
				return;
			}

			foreach (var version in entity.DocumentVersions)
			{
				version.Active = active;
			}

			if (entity != null)
			{
				entity.IsActive = active;
				entity.FolderId = folderId;
			}
		}
	}
}
