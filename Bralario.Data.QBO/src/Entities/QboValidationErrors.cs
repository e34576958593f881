/*
 * Error and warning store that the entity classes inherit, plus the QboValidationError type they
 * hold. The constructor creates separate lists for errors and warnings. Only errors count toward
 * AnyValidationErrors and CheckErrorExists. The implicit string conversion on QboValidationError
 * lets callers pass plain text to AddValidationError or compare an error with a string.
 */
using System.Collections.Generic;
using System.Linq;
using Bralario.Models.Abstract;

namespace Bralario.Data.QBO.Entities {
  public class StdConnectValidationErrors<ConnectErrorItem> : IConnectValidationErrors<ConnectErrorItem> where ConnectErrorItem : IConnectValidationError, new() {
    public StdConnectValidationErrors() {
      ValidationErrors = new List<ConnectErrorItem>();
      ValidationWarnings = new List<ConnectErrorItem>();
    }

    public void AddValidationError(ConnectErrorItem errorMessage) {
      ValidationErrors.Add(errorMessage);
    }
    /// <summary>
    /// List.AddRange throws on a null argument, and entries are appended without any duplicate
    /// check; use CheckErrorExists first where repeats matter.
    /// </summary>
    public void AddRangeValidationError(List<ConnectErrorItem> errorMessages) {
      ValidationErrors.AddRange(errorMessages);
    }

    /// <summary>
    /// Matches on Message text only, so two separate error objects with the same text count as one.
    /// The argument must not be null.
    /// </summary>
    public bool CheckErrorExists(ConnectErrorItem errorMessage) {
      return ValidationErrors.Exists(a => a.Message == errorMessage.Message);
    }

    public bool AnyValidationErrors {
      get {
        return ValidationErrors.Any();
      }
    }

    /// <summary>
    /// Returns the same list object as ValidationErrors, not a copy, so changes made through it
    /// change the entity's errors.
    /// </summary>
    public List<ConnectErrorItem> GetAllErrors {
      get { return ValidationErrors; }
    }

    public List<ConnectErrorItem> ValidationErrors { get; set; }
    public List<ConnectErrorItem> ValidationWarnings { get; set; }

    public void AddValidationWarning(ConnectErrorItem warningMessage) {
      ValidationWarnings.Add(warningMessage);
    }
  }

  public class QboValidationError : IConnectValidationError {
    public QboValidationError() {
    }

    public string Message { get; set; }

    /// <summary>
    /// A message stands for the error with that message, so errors can be added and looked up by
    /// their text; a null message gives no error.
    /// </summary>
    public static implicit operator QboValidationError(string message) {
      return message == null ? null : new QboValidationError { Message = message };
    }

    public static bool operator ==(QboValidationError error, string message) {
      // A null error equals only a null string; otherwise the texts are compared, so an error with
      // Message "x" compared to "x" gives true.
      return ReferenceEquals(error, null) ? message == null : error.Message == message;
    }

    public static bool operator !=(QboValidationError error, string message) {
      return !(error == message);
    }

    public override bool Equals(object obj) {
      var other = obj as QboValidationError;
      // Equal to another error with the same Message, or to a string holding that text;
      // GetHashCode also uses Message, so equal errors hash alike.
      return ReferenceEquals(other, null) ? (obj is string && (string)obj == Message) : other.Message == Message;
    }

    public override int GetHashCode() {
      return Message == null ? 0 : Message.GetHashCode();
    }

    public override string ToString() {
      return Message;
    }
  }
}
