/*
 * Copies a to-do's due date, subject, assigned contact and linked contacts into a flat shape, with
 * each contact cut down to its name, id and email.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Bralario.Models.Api.v2.ToDos
{
    public class ToDoNextJson
    {
        public DateTime? Date { get; set; }
        public string Name { get; set; }
        public List<ToDoContact> LinkedContacts { get; set; }
        public ToDoContact AssignedTo { get; set; }

        /// <summary>
        /// AssignedTo is null when no contact is assigned; links with no contact are dropped, so a
        /// to-do that has only such links gives an empty LinkedContacts list.
        /// </summary>
        public static ToDoNextJson CopyToJson(ToDo todo)
        {
            return new ToDoNextJson
            {
                Date = todo.DueDate,
                Name = todo.Subject,
                AssignedTo = todo.AssignedContact == null ? null : new ToDoContact()
                {
                    Name = todo.AssignedContact.Name,
                    ContactId = todo.AssignedContact.Id,
                    Email = todo.AssignedContact.Email,
                },
                LinkedContacts = todo.ToDoLinks.Where(x => x.Contact != null).Select(x => new ToDoContact { Name = x.Contact.Name, ContactId = x.Contact.Id,  Email = x.Contact.Email }).ToList()
            };
        }

    }



    public class ToDoContact
    {
        public string Name { get; set; }
        public long ContactId { get; set; }
        public string Email { get; set; }
    }
}
