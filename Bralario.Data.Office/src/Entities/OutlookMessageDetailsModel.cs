/*
 * Models for a parsed mail message. A recipient derives first and last names by splitting FullName
 * on spaces. The message keeps a recipient list, joins the recipients' emails into one
 * comma-separated string, and builds a keyword string by passing its subject and body to
 * KeywordsHelper. All derived values are recomputed on every read and never stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Bralario.Data.Office.Entities
{
    public class OutlookMessageRecipientDetailsModel 
    {
        public string FullName { get; set; }
        public string Email { get; set; }
        public string Kind { get; set; }

        /// <summary>
        /// Split without options yields at least one element, so this returns the text before the
        /// first space: "Mary Ann Lee" gives "Mary". A null FullName throws.
        /// </summary>
        public virtual string FirstName
        {
            get
            {
                if (this.FullName.Split(' ').Count() > 0)
                {
                    return this.FullName.Split(' ')[0];
                }

                return this.FullName;
            }
        }

        /// <summary>
        /// Returns the second space-separated word: "Mary Ann Lee" gives "Ann". A single-word name
        /// returns that same word, so FirstName and LastName match.
        /// </summary>
        public virtual string LastName
        {
            get
            {
                if (this.FullName.Split(' ').Count() > 1)
                {
                    return this.FullName.Split(' ')[1];
                }

                return this.FullName.Split(' ')[0];
            }
        }
    }

    public class OutlookMessageDetailsModel 
    {
        public string Subject { get; set; }
        public OutlookMessageRecipientDetailsModel Sender { get; set; }
        /// <summary>
        /// Starts as an empty list, so the extractors can Add to a new model at once; the setter
        /// swaps in the caller's list instance.
        /// </summary>
        private List<OutlookMessageRecipientDetailsModel> _recipients = new List<OutlookMessageRecipientDetailsModel>();
        public List<OutlookMessageRecipientDetailsModel> Recipients
        {
            get
            {
                return _recipients;
            }
            set
            {
                _recipients = value;
            }
        }

        /// <summary>
        /// Emails are joined with bare commas, without spaces or quoting. An empty list gives an
        /// empty string.
        /// </summary>
        public string RecipientCSV
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var recipient in _recipients)
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(recipient.Email);
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// A null Subject or Body becomes empty text in the concatenation. Any exception from the
        /// helper is swallowed, and the property then returns an empty string.
        /// </summary>
        public string KeyWords
        {
            get
            {
                try
                {
                    KeywordsHelper helper = new KeywordsHelper();

                    return helper.ExtractKeyWords(this.Subject + " " + this.Body);
                }
                catch
                { }

                return "";
            }
        }

        public string Body { get; set; }

        public string HtmlBody { get; set; }
        public DateTime SendDate { get; set; }

        public int AttachmentCount { get; set; }

    }
}
