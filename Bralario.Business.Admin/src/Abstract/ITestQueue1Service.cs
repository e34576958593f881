namespace Bralario.Business.Admin.Abstract
{
    /// <summary>
    /// Simple transaction queue service to demonstrate background processing of sequential tasks
    /// outside the web server. This pattern may be useful to building data entry applications with minimal
    /// web-server blocking. Typically the background worker role artifacts (see Bralario.BackgroundWorkers)
    /// would handle the entry into this service.
    /// 
    /// Always necessary to commit a transaction - message with entry 'X' to ensure that
    /// processing is actioned.
    /// </summary>
    public interface ITestQueue1Service
    {
        /// <summary>
        /// Run, ProcessAllMessages, Count and Pulse take no arguments.
        /// </summary>
        void Run();
        void ProcessAllMessages();
        /// <summary>
        /// Returns the count as an int.
        /// </summary>
        int Count();
        void Pulse();
    }
}
