/*
 * Records and removes per-user opt-outs from following notes, to-dos and feed items, all through
 * one IDatabaseUnitOfWork that also supplies the current user. UnFollow resolves the parent
 * entity's organisation and the user's contact, then creates a non-follower record. Follow deletes
 * the current user's record, and GetNotFollowing reports which of a set of ids the current user
 * has opted out of. For notes, both directions also call NoteNotifications.FollowUnfollow. Each
 * change is committed with a single SaveChanges call.
 */
using Bralario.Business.Common.Abstract;
using Bralario.Data.Abstract;
using Bralario.L10n;
using Bralario.Models;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Bralario.Business.Common.Concrete
{
	public class EntityNonFollowerService : IEntityNonFollowerService
	{
		const long NoteEntityType = 7L;
		const long FeedItemEntityType = 11L;
		const long ToDoEntityType = 12L;

		IDatabaseUnitOfWork _unitOfWork;

		public EntityNonFollowerService(IDatabaseUnitOfWork unitOfWork)
		{
			_unitOfWork = unitOfWork;
		}

		public void Follow(long parentEntityType, long parentEntityId)
		{
			// The existence check runs before the delete so that it sees whether the current user
			// had opted out of this note. The note notification call below is made only in that
			// case.
			bool wasUnfollowedNote = parentEntityType == NoteEntityType
				&& _unitOfWork.EntityNonFollowers.GetByUsername(_unitOfWork.CurrentUser.UserName, parentEntityType, new[] { parentEntityId }.ToList()).Any();
			_unitOfWork.EntityNonFollowers.Delete(
				_unitOfWork.CurrentUser.UserName,
				parentEntityType,
				parentEntityId
				);
			if (wasUnfollowedNote)
			{
				var note = _unitOfWork.Notes.GetById(parentEntityId);
				// A missing note, or a user with no contact in the note's organisation, skips the
				// notification update without failing the follow.
				Contact contact = note == null ? null : _unitOfWork.Contacts.GetContactByUserName(note.OrganisationId, _unitOfWork.CurrentUser.UserName);
				if (contact != null)
				{
					_unitOfWork.NoteNotifications.FollowUnfollow(contact.OrganisationId, parentEntityId, contact.Id);
				}
			}
			_unitOfWork.SaveChanges();
		}

		public long[] GetNotFollowing(long parentEntityType, long[] parentEntityIds)
		{
			// Returns only those ids in parentEntityIds that have a non-follower record for the
			// current user. Ids the user never opted out of are absent.
			return _unitOfWork.EntityNonFollowers.GetByUsername(_unitOfWork.CurrentUser.UserName, parentEntityType, parentEntityIds.ToList())
				.Select((eachNonFollowing) => eachNonFollowing.ParentEntityId)
				.ToArray();
		}

		public NotificationUnfollow UnFollow(long parentEntityType, long parentEntityId, string username = null)
		{
			// Set in every case of the switch, and the default throws, so it is always assigned
			// once execution reaches the contact lookup.
			long organisationId;
			NotificationUnfollow unfollow = new NotificationUnfollow();
			switch(parentEntityType)
			{
				case NoteEntityType:
					{
						var note = _unitOfWork.Notes.GetById(parentEntityId);
						if (note == null)
						{
							throw new ValidationException();
						}
						unfollow.ParentType = Strings.Note;
						unfollow.Subject = note.Subject;
						organisationId = note.OrganisationId;
						break;
					}
				case ToDoEntityType:
					{
						var toDo = _unitOfWork.ToDos.GetById(parentEntityId);
						if (toDo == null)
						{
							throw new ValidationException();
						}
						unfollow.ParentType = Strings.ToDo;
						unfollow.Subject = toDo.Subject;
						organisationId = toDo.OrganisationId;
						break;
					}
				case FeedItemEntityType:
					{
						var feedItem = _unitOfWork.FeedItems.GetById(parentEntityId);
						if (feedItem == null)
						{
							throw new ValidationException();
						}
						// Unlike notes and to-dos, the parent type label comes from the feed
						// item's own Type.
						unfollow.ParentType = feedItem.Type;
						unfollow.Subject = feedItem.Subject;
						organisationId = feedItem.OrganisationId;
						break;
					}
				default: throw new System.NotSupportedException();
			}

			// An explicit username, when given, replaces the current user both for this lookup and
			// on the stored record.
			Contact contact = _unitOfWork.Contacts.GetContactByUserName(organisationId, username ?? _unitOfWork.CurrentUser.UserName);
			if(contact == null)
			{
				throw new System.UnauthorizedAccessException();
			}

			long contactId = contact.Id;

			_unitOfWork.EntityNonFollowers.Create(new EntityNonFollower()
			{
				ParentEntityId = parentEntityId,
				ParentEntityType = parentEntityType,
				ContactId = contactId,
				OrganisationId = organisationId,
				Username = username ?? _unitOfWork.CurrentUser.UserName
			});

			if(parentEntityType == NoteEntityType)
			{
				_unitOfWork.NoteNotifications.FollowUnfollow(contact.OrganisationId, parentEntityId, contact.Id);
			}
			_unitOfWork.SaveChanges();

			return unfollow;
		}
	}
}
