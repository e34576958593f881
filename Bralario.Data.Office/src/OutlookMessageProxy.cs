/*
 * Reads Outlook message files, from a path or from a byte array, through the Message class. The
 * detail methods copy the subject, bodies, recipients, sender and send date into an
 * OutlookMessageDetailsModel. Other methods test whether a message has recipients or pull out its
 * attachments into memory or onto disk. The detail and recipient methods swallow every exception
 * and return whatever was gathered so far. The attachment methods let exceptions reach the caller.
 * Every disk write goes through GetAttachmentPath, which confines the output files to the
 * destination folder.
 */
using Bralario.Data.Office.Abstract;
using Bralario.Data.Office.Concrete.OutlookStorage;
using Bralario.Data.Office.Entities;
using System;
using System.Collections.Generic;
using System.IO;

namespace Bralario.Data.Office
{
    public class OutlookMessageProxy : IOutlookMessageProxy
    {
        /// <summary>
        /// The stream is closed right after Message is constructed and before any of its properties
        /// are read. A failure at any step returns the model as filled up to that point, or an
        /// empty model.
        /// </summary>
        public OutlookMessageDetailsModel ExtractEmailDetails(string msgFilePath)
        {
            OutlookMessageDetailsModel model = new OutlookMessageDetailsModel();

            try
            {
                var fStream = File.Open(msgFilePath, FileMode.Open, FileAccess.Read);

                Message msg = new Message(fStream);

                fStream.Close();

                model.Subject = msg.Subject;

                model.Body = msg.BodyText;

                // BodyRTF is read in its own try. If it fails, HtmlBody stays null while the
                // recipients, sender and date are still filled.
                try
                {
                    model.HtmlBody = msg.BodyRTF;
                }
                catch
                {
                }

                // A recipient with an email keeps its display name. A recipient with only a
                // display name gets the part before any '@' as FullName, and its Email is left
                // empty. A recipient with neither is skipped.
                foreach (var directRecipient in msg.Recipients)
                {
                    if (!string.IsNullOrEmpty(directRecipient.Email))
                    {
                        model.Recipients.Add(new OutlookMessageRecipientDetailsModel()
                        {
                            FullName = directRecipient.DisplayName,
                            Email = directRecipient.Email
                        });
                    }
                    else if (!string.IsNullOrEmpty(directRecipient.DisplayName))
                    {
                        model.Recipients.Add(new OutlookMessageRecipientDetailsModel()
                        {
                            FullName = directRecipient.DisplayName.Split('@')[0],

                            Email = directRecipient.Email,
                        });
                    }
                }

                // Only FullName is set for the sender, taken from From. Email and Kind stay null.
                model.Sender = new OutlookMessageRecipientDetailsModel() { FullName = msg.From };

                model.SendDate = msg.SentDate;

                msg.Dispose();
            }
            catch
            { }

            return model;
        }

        /// <summary>
        /// Returns true if any recipient has an email or a display name. The loop does not stop at
        /// the first match. An unreadable file gives false rather than an error.
        /// </summary>
        public bool EmailHasRecipients(string msgFilePath)
        {
            bool hasRecipients = false;

            try
            {
                var fStream = File.Open(msgFilePath, FileMode.Open, FileAccess.Read);

                Message msg = new Message(fStream);

                fStream.Close();

                foreach (var directRecipient in msg.Recipients)
                {
                    if (!string.IsNullOrEmpty(directRecipient.Email))
                    {
                        hasRecipients = true;
                    }
                    else if (!string.IsNullOrEmpty(directRecipient.DisplayName))
                    {
                        hasRecipients = true;
                    }
                }

                msg.Dispose();
            }
            catch
            { }

            return hasRecipients;
        }

        /// <summary>
        /// Follows the same mapping as the path-based method. The difference is that HtmlBody is
        /// first set to the plain text, so it falls back to that text when BodyRTF throws.
        /// </summary>
        public OutlookMessageDetailsModel ExtractEmailDetailsFromBytes(byte[] msgAsBytes)
        {
            OutlookMessageDetailsModel model = new OutlookMessageDetailsModel();

            try
            {
                var fStream = new MemoryStream(msgAsBytes);

                Message msg = new Message(fStream);


                fStream.Close();

                model.Subject = msg.Subject;

                model.Body = msg.BodyText;

                model.HtmlBody = msg.BodyText;

                try
                {
                    model.HtmlBody = msg.BodyRTF;
                }
                catch
                {
                }

                foreach (var directRecipient in msg.Recipients)
                {
                    if (!string.IsNullOrEmpty(directRecipient.Email))
                    {
                        model.Recipients.Add(new OutlookMessageRecipientDetailsModel()
                        {
                            FullName = directRecipient.DisplayName,
                            Email = directRecipient.Email
                        });
                    }
                    else if (!string.IsNullOrEmpty(directRecipient.DisplayName))
                    {
                        model.Recipients.Add(new OutlookMessageRecipientDetailsModel()
                        {
                            FullName = directRecipient.DisplayName.Split('@')[0],

                            Email = directRecipient.Email,
                        });
                    }
                }

                model.Sender = new OutlookMessageRecipientDetailsModel() { FullName = msg.From };

                model.SendDate = msg.SentDate;

                msg.Dispose();
            }
            catch
            { }

            return model;
        }

        /// <summary>
        /// Returns each attachment's bytes in the order of msg.Attachments, without their names.
        /// The using block disposes the Message on both success and failure, and the catch only
        /// rethrows.
        /// </summary>
        public List<byte[]> ExtractEmailAttachments(byte[] msgAsBytes)
        {
            var result = new List<byte[]>();

            try
            {
                Stream fStream = new MemoryStream(msgAsBytes);

                using (Message msg = new Message(fStream))
                {
                    fStream.Close();

                    foreach (Attachment att in msg.Attachments)
                    {

                        result.Add(att.Data);
                    }

                    return result;
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Each attachment is written under its own Filename. File.Create overwrites an existing
        /// file, so when two attachments share a name the later one wins. A name that resolves
        /// outside the destination throws IOException and stops the loop, and files already written
        /// stay on disk.
        /// </summary>
        public void ExtractEmailAttachments(string msgFilePath, string destination)
        {
            try
            {
                Stream fStream = File.Open(msgFilePath, FileMode.Open, FileAccess.Read);

                using (Message msg = new Message(fStream))
                {
                    fStream.Close();

                    foreach (Attachment att in msg.Attachments)
                    {

                        byte[] attachment = att.Data;

                        FileStream writer = File.Create(GetAttachmentPath(destination, att.Filename));
                        writer.Write(attachment, 0, attachment.Length);
                        writer.Close();
                    }
                }
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Name matching is exact and case-sensitive. Every match is written to the same path, so
        /// the last match wins. If nothing matches, nothing is written and no error is raised.
        /// </summary>
        public void ExtractEmailAttachment(string msgFilePath, string destination, string name)
        {
            try
            {
                Stream fStream = File.Open(msgFilePath, FileMode.Open, FileAccess.Read);

                using (Message msg = new Message(fStream))
                {
                    fStream.Close();

                    foreach (Attachment att in msg.Attachments)
                    {
                        if (att.Filename == name)
                        {
                            byte[] attachment = att.Data;

                            FileStream writer = File.Create(GetAttachmentPath(destination, name));
                            writer.Write(attachment, 0, attachment.Length);
                            writer.Close();
                        }
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Resolves both the destination and the combined path to full paths. An empty destination
        /// means the current directory. A rooted fileName replaces the base in Path.Combine, and a
        /// "..\" segment can climb above it; both cases fail the prefix check. Example: base
        /// "C:\out" with "..\a.txt" gives "C:\a.txt", which throws.
        /// </summary>
        private static string GetAttachmentPath(string destination, string fileName)
        {
            string basePath = Path.GetFullPath(string.IsNullOrEmpty(destination) ? "." : destination);
            string fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // The trailing separator stops a sibling such as "C:\outside\x" from passing as being
            // inside "C:\out".
            string prefix = basePath.EndsWith(Path.DirectorySeparatorChar.ToString()) ? basePath : basePath + Path.DirectorySeparatorChar;

            if (!fullPath.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new IOException("Attachment file name resolves outside the destination folder: " + fileName);
            }

            return fullPath;
        }
    }
}
