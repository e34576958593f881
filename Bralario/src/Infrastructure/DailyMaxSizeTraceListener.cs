/*
 * Writes trace output to a file in a Log folder under the application's base directory, and starts
 * a new file when the calendar day changes or the current file grows past 5242880 bytes. The
 * constructor and CheckRollover both get their path from GenerateFileName, which also records
 * today's date in _CurrentDate. All four Write and WriteLine overrides call CheckRollover first,
 * so a rollover happens on the next write rather than on a timer. WriteLine adds a timestamp,
 * process id and thread id before the message, while Write emits the text as given. One
 * StreamWriter is reopened in append mode at each rollover and closed on dispose.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;

namespace Bralario.Infrastructure
{
    public class DailyMaxSizeTraceListener : TraceListener
    {
        /// <summary>
        /// 5 × 1024 × 1024 bytes; a rollover happens only once the file on disk is strictly larger
        /// than this.
        /// </summary>
        private const int _maxFileSize = 5242880;
        /// <summary>
        /// The day the open file belongs to; only GenerateFileName sets it, and CheckRollover
        /// compares it with DateTime.Today.
        /// </summary>
        private DateTime _CurrentDate;
        private StreamWriter _TraceWriter;
        /// <summary>
        /// Only the file name and extension of this value are used, so any directory part is
        /// ignored.
        /// </summary>
        private string _LogFileLocation = "";
        private string _currentLogFile = string.Empty;

        public DailyMaxSizeTraceListener(string FileName) : base()
        {
            _LogFileLocation = FileName;

            _currentLogFile = GenerateFileName();

            // Append mode means a chosen name that already exists is extended, not overwritten.
            _TraceWriter = new StreamWriter(_currentLogFile, true);
        }

        public override void Write(string message)
        {
            CheckRollover();

            _TraceWriter.Write(message);
        }

        public override void Write(string message, string category)
        {
            CheckRollover();

            _TraceWriter.Write(category + " " + message);
        }

        public override void WriteLine(string message)
        {
            CheckRollover();

            StringBuilder mergedMessage = new StringBuilder();
            // The "O" format gives an ISO 8601 round-trip timestamp with fractional seconds.
            mergedMessage.Append(DateTime.Now.ToString("O") + " ");
            // D6 pads the id to six digits, so 1234 becomes PID-001234; longer ids print in full.
            // The thread id gets four digits the same way.
            mergedMessage.Append("PID-" + Process.GetCurrentProcess().Id.ToString("D6") + " ");
            mergedMessage.Append("TID-" + Thread.CurrentThread.ManagedThreadId.ToString("D4") + " ");
            mergedMessage.Append(message);

            _TraceWriter.WriteLine(mergedMessage.ToString());
        }

        public override void WriteLine(string message, string category)
        {
            CheckRollover();

            StringBuilder mergedMessage = new StringBuilder();
            mergedMessage.Append(DateTime.Now.ToString("O") + " ");
            mergedMessage.Append("PID-" + Process.GetCurrentProcess().Id.ToString("D6") + " ");
            mergedMessage.Append("TID-" + Thread.CurrentThread.ManagedThreadId.ToString("D4") + " ");
            // Same prefix as the single-argument WriteLine, with the category placed just before
            // the message.
            mergedMessage.Append("CAT-" + category + " ");
            mergedMessage.Append(message);

            _TraceWriter.WriteLine(mergedMessage.ToString());
        }

        string GenerateFileName()
        {
            _CurrentDate = DateTime.Today;

            var dirName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");

            if (!Directory.Exists(dirName))
            {

                Directory.CreateDirectory(dirName);
            }

            // For a FileName of trace.log this is trace_ followed by today's date as yyyyMMdd; it
            // is also the search prefix below.
            string toAppend = Path.GetFileNameWithoutExtension(_LogFileLocation) + "_" + _CurrentDate.ToString("yyyyMMdd");

            string[] existingFiles = Directory.GetFiles(dirName ?? "", toAppend + "*");

            string FileNameCounter = string.Empty;

            // The wildcard matches both the plain file for the day and any numbered ones, so the
            // match count becomes the suffix. No match gives trace_<date>.log, one match gives
            // trace_<date>_01.log, and two give _02.
            if (existingFiles.Count() != 0)
            {
                FileNameCounter = "_" + existingFiles.Count().ToString("D2");

            }

            var fileToWrite = Path.Combine(dirName, Path.GetFileNameWithoutExtension(_LogFileLocation) + "_" +
                                      _CurrentDate.ToString("yyyyMMdd")) + FileNameCounter + Path.GetExtension(_LogFileLocation);


            return fileToWrite;
        }

        private bool CheckOverRolloverSize()
        {
            FileInfo checkFile = new FileInfo(_currentLogFile);

            return checkFile.Length > _maxFileSize;
        }

        private void CheckRollover()
        {
            // A date mismatch means the day has changed since the file was opened.
            // GenerateFileName then refreshes _CurrentDate, so this fires again only on the next
            // day or the next size overflow.
            if (_CurrentDate.CompareTo(DateTime.Today) != 0 || CheckOverRolloverSize())
            {
                //Rollover
                _TraceWriter.Close();

                // The old writer is closed first, so its buffered text reaches the old file before
                // output moves to the new name.
                _currentLogFile = GenerateFileName();

                _TraceWriter = new StreamWriter(_currentLogFile, true);
            }
        }

        public override void Flush()
        {
            lock (this)
            {
                if (_TraceWriter != null)
                {
                    _TraceWriter.Flush();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The writer is closed only on an explicit dispose, not on the finalizer path.
            if (disposing)
            {
                _TraceWriter.Close();
            }
        }
    }
}
