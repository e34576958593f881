/*
 * Fetches a single mail attachment over Exchange Web Services. It posts a GetAttachment SOAP
 * envelope to the given EWS address, sending the request's token as a bearer header, and then
 * reads the GetAttachmentResponseMessage from the reply. The request's Id is XML-escaped before it
 * goes into the envelope. Every failure, from transport through parsing, is returned in the
 * result's Error instead of being thrown.
 */
using Bralario.Data.Office.Abstract;
using Bralario.Data.Office.Entities;
using System;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace Bralario.Data.Office
{
    /// <summary>
    /// Fetches one attachment through the mail server's Exchange Web Services GetAttachment call,
    /// at the EWS address and with the callback token that the mail add-in handed over.
    /// </summary>
    public class ExchangeDataProxy : IExchangeDataProxy
    {
        private static readonly XNamespace Messages = "http://schemas.microsoft.com/exchange/services/2006/messages";
        private static readonly XNamespace Types = "http://schemas.microsoft.com/exchange/services/2006/types";

        /// <summary>
        /// {0} is the only brace pair in the template, so string.Format changes nothing but the
        /// attachment Id.
        /// </summary>
        private const string GetAttachmentSoapRequest =
            "<?xml version=\"1.0\" encoding=\"utf-8\"?>" +
            "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:t=\"http://schemas.microsoft.com/exchange/services/2006/types\">" +
            "<soap:Header><t:RequestServerVersion Version=\"Exchange2013\" /></soap:Header>" +
            "<soap:Body><GetAttachment xmlns=\"http://schemas.microsoft.com/exchange/services/2006/messages\">" +
            "<AttachmentShape /><AttachmentIds><t:AttachmentId Id=\"{0}\" /></AttachmentIds>" +
            "</GetAttachment></soap:Body></soap:Envelope>";

        /// <summary>
        /// Failures come back in ExchangeAttachment.Error rather than as exceptions; Name keeps the
        /// requested name so that the error can be reported against it.
        /// </summary>
        public ExchangeAttachment GetAtttachmentFromExchangeServer(AttachmentRequest request)
        {
            var result = new ExchangeAttachment() { Id = request.Id, Name = request.Name };

            try
            {
                string response;
                using (var client = new WebClient())
                {
                    client.Encoding = Encoding.UTF8;
                    client.Headers[HttpRequestHeader.Authorization] = "Bearer " + request.RequestToken;
                    client.Headers[HttpRequestHeader.ContentType] = "text/xml; charset=utf-8";
                    // UploadString sends a POST and throws a WebException on an HTTP error status,
                    // which the catch below turns into Error.
                    response = client.UploadString(request.EwsUrl, string.Format(GetAttachmentSoapRequest, SecurityElement.Escape(request.Id)));
                }

                var document = XDocument.Parse(response);
                var responseMessage = document.Descendants(Messages + "GetAttachmentResponseMessage").FirstOrDefault();
                // A missing ResponseClass attribute casts to null and counts as a failure, and so
                // does a Warning class.
                if (responseMessage == null || (string)responseMessage.Attribute("ResponseClass") != "Success")
                {
                    result.Error = responseMessage == null ? "No attachment in the server's response" : ((string)responseMessage.Element(Messages + "MessageText") ?? "The server refused the attachment request");
                    return result;
                }

                var fileAttachment = responseMessage.Descendants(Types + "FileAttachment").FirstOrDefault();
                if (fileAttachment == null)
                {
                    result.Error = "The attachment is not a file";
                    return result;
                }

                // The server's name replaces the requested one when it is present, and a missing
                // Content element yields an empty byte array rather than null.
                result.Name = (string)fileAttachment.Element(Types + "Name") ?? request.Name;
                result.Attachment = Convert.FromBase64String((string)fileAttachment.Element(Types + "Content") ?? string.Empty);
            }
            catch (Exception ex)
            {
                // Only the exception message is kept, and Attachment is not assigned on any
                // failure path.
                result.Error = ex.Message;
            }

            return result;
        }
    }
}
