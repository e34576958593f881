/*
 * Carries an Outlook message's content, addresses, attachment list and conversation identifiers
 * together with a target project and folder.
 */
using System;
using System.Collections.Generic;

namespace Bralario.Models
{
  public class OutlookEmail
  {
    /// <summary>
    /// The three lists start empty so items can be added at once; FromAddress and UserAddress stay
    /// null until assigned.
    /// </summary>
    public OutlookEmail()
    {
      ToAddress = new List<OutlookAddressDetails>();
      CCAddress = new List<OutlookAddressDetails>();
      Attachments = new List<OutlookAttachment>();
    }

    public string Body { get; set; }
    public string BodyAsText { get; set; }
    public string Subject { get; set; }
    public long ProjectId { get; set; }
    public long FolderId { get; set; }
    public string FolderName { get; set; }
    public OutlookAddressDetails FromAddress { get; set; }
    public List<OutlookAddressDetails> ToAddress { get; set; }
    public List<OutlookAddressDetails> CCAddress { get; set; }
    /// <summary>
    /// Set apart from Attachments, so nothing here keeps it equal to Attachments.Count.
    /// </summary>
    public int AttachmentCount { get; set; }
    public string AttachmentToken { get; set; }
    public string EwsUrl { get; set; }
    public List<OutlookAttachment> Attachments { get; set; }
    public string ConversationId { get; set; }
    public string InternetMessageId { get; set; }
    public OutlookAddressDetails UserAddress { get; set; }
    /// <summary>
    /// Null means no value was given.
    /// </summary>
    public int? EmailFilingMethod { get; set; }
    public DateTime? CreatedDate { get; set; }
    public string ConversationIndex { get; set; }
  }
}
