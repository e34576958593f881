/*
 * Formats Entity Framework's database log so each command writes two lines: one naming the context
 * class and the command text, and a fixed completion line when the result is logged.
 */
using System;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure.Interception;

namespace Bralario.Data.Concrete.Contexts.Loggers
{
    public class QueryDurationLogger : DatabaseLogFormatter
    {
        public QueryDurationLogger(DbContext context, Action<string> writeAction) : base(context, writeAction) { }

        public override void LogCommand<TResult>(DbCommand command, DbCommandInterceptionContext<TResult> interceptionContext)
        {
            // Only whole Environment.NewLine sequences are removed, and nothing replaces them, so
            // SELECT * followed by a newline and FROM T is logged as SELECT *FROM T.
            Write(string.Format("Context '{0}' is executing command '{1}'{2}", Context.GetType().Name, command.CommandText.Replace(Environment.NewLine, ""), Environment.NewLine));
        }

        public override void LogResult<TResult>(DbCommand command, DbCommandInterceptionContext<TResult> interceptionContext)
        {
            Write(string.Format("Completed...{0}", Environment.NewLine));
        }
    }
}
