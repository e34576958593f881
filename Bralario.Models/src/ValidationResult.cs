namespace Bralario.Models
{
    /// <summary>
    /// The outcome for one item of a batch operation: the item, the message it failed with (empty
    /// when it succeeded) and the caller's own id for it, if the caller sent one.
    /// </summary>
    public class ValidationResult<T>
    {
        public ValidationResult(T item)
            : this(item, string.Empty, null)
        {
        }

        public ValidationResult(T item, string message)
            : this(item, message, null)
        {
        }

        public ValidationResult(T item, string message, string externalId)
        {
            Item = item;
            Message = message;
            ExternalId = externalId;
        }

        public T Item { get; set; }
        public string Message { get; set; }
        public string ExternalId { get; set; }

        /// <summary>
        /// True when the item went through without a message.
        /// </summary>
        public bool IsValid
        {
            get { return string.IsNullOrEmpty(Message); }
        }
    }
}
