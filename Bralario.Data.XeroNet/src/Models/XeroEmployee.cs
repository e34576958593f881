/*
 * Maps an employee from the Australian payroll service model into a local model, and only in that
 * direction. ConvertFromModel copies the scalar fields and converts the home address only when one
 * is present. It casts the status enums by numeric value, then copies the validation status,
 * errors and warnings as message text only.
 */
using System;
using X = Xero.Api.Payroll.Australia;

namespace Bralario.Data.Xero_Net.Models
{
    public class XeroEmployee 
        : XeroCommon
    {
        /// <summary>
        /// Maps a payroll employee from the service into the local model, copying validation
        /// status, errors and warnings message by message.
        /// </summary>
        public static XeroEmployee ConvertFromModel(X.Model.Employee model)
        {
            // Status is cast by its underlying number, so both status enums must keep matching
            // numeric values. A number with no matching member still casts without error.
            var xe = new XeroEmployee
            {
                DateOfBirth = model.DateOfBirth,
                Email = model.Email,
                FirstName = model.FirstName,
                Gender = model.Gender,
                HomeAddress = model.HomeAddress == null ? null : XeroHomeAddress.ConvertFromModel(model.HomeAddress),
                Id = model.Id,
                LastName = model.LastName,
                MiddleNames = model.MiddleNames,
                Mobile = model.Mobile,
                Occupation = model.Occupation,
                Phone = model.Phone,
                StartDate = model.StartDate,
                Status = (XeroEmploymentStatus)model.Status,
                TerminationDate = model.TerminationDate,
                Title = model.Title,
                TwitterUserName = model.TwitterUserName
            };

            xe.ValidationStatus = (XeroValidationStatus)model.ValidationStatus;
            // Errors and warnings may be null on the service model; a null list means nothing is
            // added.
            if(model.Errors != null)
            {
                foreach(var e in model.Errors)
                {
                    // Only the message text is kept; any other detail on the service error is
                    // dropped.
                    xe.Errors.Add(new XeroValidationError {Message = e.Message});
                }
            }
            if (model.Warnings != null)
            {
                foreach (var w in model.Warnings)
                {
                    xe.Warnings.Add(new XeroWarning { Message = w.Message });
                }
            }
            return xe;
        }

        /// <summary>
        /// The dates are nullable, so a date missing from the service stays null rather than
        /// becoming DateTime.MinValue.
        /// </summary>
        public DateTime? DateOfBirth { get; set; }
        public string Email { get; set; }
        public string FirstName { get; set; }
        public string Gender { get; set; }
        public XeroHomeAddress HomeAddress { get; set; }
        /// <summary>
        /// Copied as is; an employee built locally without an id holds Guid.Empty.
        /// </summary>
        public Guid Id { get; set; }
        public string LastName { get; set; }
        public string MiddleNames { get; set; }
        public string Mobile { get; set; }
        public string Occupation { get; set; }
        public string Phone { get; set; }
        public DateTime? StartDate { get; set; }
        public XeroEmploymentStatus Status { get; set; }
        public DateTime? TerminationDate { get; set; }
        public string Title { get; set; }
        public string TwitterUserName { get; set; }
    }
}
