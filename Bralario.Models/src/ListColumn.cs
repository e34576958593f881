/*
 * Describes one column of a list view: the Source it reads, its Name, its Span, and sorting,
 * formatting, card-view and help settings. All three constructors set Span (1 unless given),
 * Sortable to true, ShowHelpLink to false and Classes to a new empty list. As a result, Classes is
 * not null after construction unless a caller assigns null later. The creation and update audit
 * fields are only stored here; nothing in this class sets them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Bralario.Models
{
    public class ListColumn
    {
        public ListColumn()
        {
            Span = 1;
            Sortable = true;
            Classes = new List<string>();
            ShowHelpLink = false;
        }

        /// <summary>
        /// Source and Name are stored exactly as passed, and null is accepted.
        /// </summary>
        public ListColumn(string source, string name)
        {
            Source = source;
            Name = name;
            Span = 1;
            Sortable = true;
            Classes = new List<string>();
            ShowHelpLink = false;
        }

        /// <summary>
        /// span is stored without any range check, so 0 or negative values pass through.
        /// </summary>
        public ListColumn(string source, string name, int span)
        {
            Source = source;
            Name = name;
            Span = span;
            Sortable = true;
            Classes = new List<string>();
            ShowHelpLink = false;
        }

        public long Id { get; set; }

        public long OrganisationId { get; set; }

        public int Column { get; set; }

        public int Span { get; set; }

        public string Name { get; set; }

        public string Source { get; set; }

        /// <summary>
        /// Has three states: null leaves the direction unset, while true or false picks one.
        /// </summary>
        public bool? SortAscending { get; set; }

        public bool Sortable { get; set; }

        public bool IsShortDate { get; set; }

        public bool IsCurrency { get; set; }

        public bool IsPercentage { get; set; }

        public bool IsTwitter { get; set; }

        public bool IsSkype { get; set; }

        public bool IsLinkedIn { get; set; }

        public bool IsDecimal { get; set; }

        public bool Sum { get; set; }

        public bool IsLink { get; set; }

        public bool IsTags { get; set; }

        public bool IsTagsInLine { get; set; }

        public bool OpenInNewWindow { get; set; }

        public bool ContactPopup { get; set; }

        public bool IsPhone { get; set; }

        public bool IsEmail { get; set; }

        public bool IsPrimaryForOrganisationGroup { get; set; }

        public string IconName { get; set; }

        public bool CardViewVisable { get; set; }

        public int CardViewSize { get; set; }

        public bool ShowHelpLink { get; set; }

        public string HelpTitle { get; set; }

        public string HelpDescription { get; set; }

        public string HelpUrl { get; set; }

        public bool IsShareWithColumn { get; set; }

        /// <summary>
        /// Initialised empty by every constructor, so items can be added straight away.
        /// </summary>
        public List<string> Classes { get; set; }

        [MaxLength(100)] public string CreatedBy { get; set; }

        public System.DateTime CreatedDate { get; set; }

        [MaxLength(100)] public string UpdatedBy { get; set; }

        public System.DateTime UpdatedDate { get; set; }
    }
}
