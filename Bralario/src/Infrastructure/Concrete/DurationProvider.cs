/*
 * Times an operation through MeasureDuration and, when bulk logging is on, collects each progress
 * message plus a final duration line and sends them to TraceLogger as numbered pieces of roughly
 * 32000 characters. Callers set the properties, call Start, call Progress any number of times,
 * then call Stop, which returns the lines it logged. Start can override the bulk flag and error
 * threshold from the app settings, and Stop uses those fields again to decide between error
 * logging, trace logging or none.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using Bralario.Infrastructure.Abstract;

namespace Bralario.Infrastructure.Concrete
{
    public class DurationProvider : IDurationProvider
    {
        /// <summary>
        /// Stays null until Start runs; Progress and Stop check it to tell whether Start has been
        /// called.
        /// </summary>
        private MeasureDuration _measureDuration;
        private bool isProduction;

        private string _description;
        private bool _includeTraceLogger;
        private int _logErrorIfOverMilliseconds;
        private bool _logMessagesInBulk;

        /// <summary>
        /// Replaced with a new list on every Start, so each timing run gathers its own messages.
        /// </summary>
        private List<string> _messages;

        public DurationProvider()
        {
            _description = "No description provided";
            _includeTraceLogger = false;
            // A threshold of 0 turns off the error-level path in Stop.
            _logErrorIfOverMilliseconds = 0;
        }

        public string Description
        {
            get => _description;
            set => _description = value;
        }

        public bool IncludeTraceLogger
        {
            get => _includeTraceLogger;
            set => _includeTraceLogger = value;
        }

        public int LogErrorIfOverMilliseconds
        {
            get => _logErrorIfOverMilliseconds;
            set => _logErrorIfOverMilliseconds = value;
        }

        public bool LogMessagesInBulk
        {
            get => _logMessagesInBulk;
            set => _logMessagesInBulk = value;
        }

        public void Start()
        {
            // Checked on every Start, so the environment setting decides bulk logging for each
            // run.
            isProduction = ConfigurationManager.AppSettings["SynergyEnvironment"] == "live";
            if (isProduction)
            {
                _logMessagesInBulk = true;
                // Floors the threshold at 15000 ms: 5000 or 0 becomes 15000, while 20000 stays
                // 20000.
                _logErrorIfOverMilliseconds = _logErrorIfOverMilliseconds < 15000 ? 15000 : _logErrorIfOverMilliseconds;
            }

            string desc = "DurationProvider - " + _description;
            // MeasureDuration gets the settings as they stand now; Stop reads the fields again
            // afterwards.
            this._measureDuration = new MeasureDuration(desc, _includeTraceLogger, _logErrorIfOverMilliseconds, _logMessagesInBulk);
            _messages = new List<string>();
        }

        public void Progress(string message)
        {
            // Progress before Start is silently ignored.
            if (_measureDuration == null) { return; }

            _messages.Add(this._measureDuration.Progress(message));
        }

        public List<string> Stop()
        {
            List<string> ret = new List<string>();
            if (this._measureDuration == null)
            {
                ret.Add("DurationProvider not initialised");
                return ret;
            }

            decimal duration = this._measureDuration.Stop();
            // With bulk logging off, Stop logs nothing here and returns an empty list.
            if (_logMessagesInBulk)
            {
                string durationMessage = $"{"DurationProvider - " + _description}: {duration} ms";
                _messages.Add(durationMessage);

                // Over the threshold the messages go out as errors; under it they are traced
                // outside production and dropped in production, which returns an empty list.
                if (_logErrorIfOverMilliseconds > 0 && duration > _logErrorIfOverMilliseconds)
                {
                    ret = LogMessageInChunks(_messages, true);
                }
                else
                {
                    if (!isProduction)
                    {
                        ret = LogMessageInChunks(_messages, false);
                    }
                }
            }
            return ret;
        }

        private List<string> LogMessageInChunks(List<string> messages, bool isError = false)
        {
            List<string> chunks = new List<string>();
            int chunkSize = 32000;

            List<string> localMessages = new List<string>();
            for (int i = 0; i < messages.Count; i++)
            {
                string message = messages[i];
                // A single oversized message first flushes any gathered group, then is cut into
                // pieces, e.g. 70000 characters into 32000, 32000 and 6000.
                if (message.Length > chunkSize)
                {
                    if (localMessages.Count > 0)
                    {
                        chunks.Add(string.Join(Environment.NewLine, localMessages));
                        localMessages.Clear();
                    }

                    IEnumerable<string> chunksInMessage = ChunksUpto(message, chunkSize);
                    chunks.AddRange(chunksInMessage);
                }
                else
                {
                    // Messages are packed until the next one would pass 32000 characters: with
                    // 20000 gathered, a 15000 message gives 35000, so the 20000 group is flushed
                    // and the new message starts the next group.
                    if (localMessages.Sum(s => s.Length) + messages[i].Length > chunkSize)
                    {
                        chunks.Add(string.Join(Environment.NewLine, localMessages));
                        localMessages.Clear();
                        localMessages.Add(messages[i]);
                    }
                    else { localMessages.Add(messages[i]); }
                }
            }

            if (localMessages.Count > 0)
            {
                chunks.Add(string.Join(Environment.NewLine, localMessages));
                localMessages.Clear();
            }

            List<string> messagesLogged = new List<string>();
            foreach (string chunk in chunks)
            {
                // The description prefix is added only when the chunk does not already begin with
                // it.
                string suffixDurationMessages = chunk.StartsWith("DurationProvider") ? string.Empty : "DurationProvider - " + _description + " ";
                // Each line is numbered by position and total, such as "2/3 - ".
                string msg   = $"{chunks.IndexOf(chunk) + 1}/{chunks.Count} - {suffixDurationMessages}{chunk}";
                messagesLogged.Add(msg);
                if (isError)
                {
                    TraceLogger.LogError(msg);
                }
                else
                {
                    TraceLogger.LogTrace(msg);
                }
            }
            return  messagesLogged;
        }

        private IEnumerable<string> SplitToLines(string input)
        {
            if (input == null)
            {
                yield break;
            }

            using (System.IO.StringReader reader = new System.IO.StringReader(input))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    yield return line;
                }
            }
        }

        private IEnumerable<string> ChunksUpto(string str, int maxChunkSize)
        {
            // The last piece takes whatever remains, so a 70000-character string with size 32000
            // yields pieces starting at 0, 32000 and 64000.
            for (int i = 0; i < str.Length; i += maxChunkSize)
                yield return str.Substring(i, Math.Min(maxChunkSize, str.Length - i));
        }
    }
}
