/*
 * Summarises a report for listing, with like, share, schedule and timing details; Design and
 * Categories are both derived from the Layout JSON.
 */
using System;
using Bralario.Infrastructure;

namespace Bralario.Models
{
    public class ReportListDTO
    {
        public long Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public bool Liked { get; set; }
        public long ReportLikeId { get; set; }
        public bool Template { get; set; }
        public string Tags { get; set; }
        public string Categories {
            get
            {
                return Design.Categories.ToCVSList();
            }
        }
        public string Layout { get; set; }
        public bool Shared { get; set; }
        public bool SharedReadOnly { get; set; }
        public DateTime? LastRan { get; set; }
        public DateTime UpdatedDate { get; set; }
        public string CreatedBy { get; set; }
        public bool Scheduled { get; set; }
        public bool Popular { get; set; }
        /// <summary>
        /// Parses Layout again on every access, and Categories reads through here, so each
        /// Categories read parses the JSON too.
        /// </summary>
        public ReportDesign Design { get {
                return Layout.FromJson<ReportDesign>();
            } }
    }
}
