// Reader of saved Outlook messages (.msg) used by OutlookMessageProxy; the parsing is handed on to
// the MsgReader package, this file only gives it the shape the proxy calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using MsgReader.Outlook;

namespace Bralario.Data.Office.Concrete.OutlookStorage
{
    public class Message : IDisposable
    {
        private readonly MemoryStream _content = new MemoryStream();
        private readonly Storage.Message _message;

        /// <summary>
        /// The stream is copied whole, so the caller may close it right after construction.
        /// </summary>
        public Message(Stream storageStream)
        {
            storageStream.CopyTo(_content);
            _content.Position = 0;
            _message = new Storage.Message(_content);
        }

        public string Subject
        {
            get { return _message.Subject; }
        }

        public string BodyText
        {
            get { return _message.BodyText; }
        }

        public string BodyRTF
        {
            get { return _message.BodyRtf; }
        }

        /// <summary>
        /// Display name of the sender, or its address when the message holds no name.
        /// </summary>
        public string From
        {
            get { return _message.Sender == null ? null : (string.IsNullOrEmpty(_message.Sender.DisplayName) ? _message.Sender.Email : _message.Sender.DisplayName); }
        }

        public DateTime SentDate
        {
            get { return _message.SentOn.HasValue ? _message.SentOn.Value.DateTime : DateTime.MinValue; }
        }

        public IEnumerable<Recipient> Recipients
        {
            get { return _message.Recipients.Select(r => new Recipient { DisplayName = r.DisplayName, Email = r.Email }).ToList(); }
        }

        /// <summary>
        /// File attachments only; messages embedded as attachments are not listed.
        /// </summary>
        public IEnumerable<Attachment> Attachments
        {
            get { return _message.Attachments.OfType<Storage.Attachment>().Select(a => new Attachment { Filename = a.FileName, Data = a.Data }).ToList(); }
        }

        public void Dispose()
        {
            _message.Dispose();
            _content.Dispose();
        }
    }

    public class Recipient
    {
        public string DisplayName { get; set; }
        public string Email { get; set; }
    }

    public class Attachment
    {
        public string Filename { get; set; }
        public byte[] Data { get; set; }
    }
}
