/*
 * Carries one to-do between layers: its subject, text, tags, state, due and start dates, and the
 * creating, assigned and reviewing contacts with their names and emails. It also carries the
 * phase, project, stage and task names it sits under, a link, and the contacts to notify.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
    public class ToDoDTO
    {
        public long Id { get; set; }
        public long OrganisationId { get; set; }
        public string Subject { get; set; }
        public string Text { get; set; }
        public string Tags { get; set; }
        public bool Completed { get; set; }
        public long ContactId { get; set; }
        public string ContactName { get; set; }
        public string ContactEmail { get; set; }
        /// <summary>
        /// DueDate is required, while MinDueDate and MaxDueDate beside it are nullable.
        /// </summary>
        public DateTime DueDate { get; set; }
        public DateTime? MinDueDate { get; set; }
        public DateTime? MaxDueDate { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime CreatedDate { get; set; }
        public long? AssignedContactId { get; set; }
        public string AssignedContactName { get; set; }
        public string AssignedContactEmail { get; set; }
        public long? ReviewerContactId { get; set; }
        public string ReviewerContactName { get; set; }
        public string ReviewerContactEmail { get; set; }
        /// <summary>
        /// ParentId is non-nullable, so it reads 0 when left unset.
        /// </summary>
        public long ParentId { get; set; }
        public string ParentTypeDisplay { get; set; }
        public long? ToDoStateId { get; set; }
        public int? ToDoStateTypeId { get; set; }
        public string PhaseName { get; set; }
        public string ProjectNumber { get; set; }
        public string ProjectName { get; set; }
        public string StageName { get; set; }
        public string TaskName { get; set; }
        public ToDoLink Link { get; set; }
        /// <summary>
        /// This list is not initialised, so it stays null until it is assigned.
        /// </summary>
        public List<ToDoNotificationDTO> NotifyContacts { get; set; }
    }
}
