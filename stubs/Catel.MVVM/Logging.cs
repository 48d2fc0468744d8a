// Stand-in for Catel's logging (Catel.Logging): named loggers writing through System.Diagnostics.Trace
// and handing each line to the LogMessage listeners (the diagnostics window's log viewer).
namespace Catel.Logging
{
    using System;
    using System.Diagnostics;

    public interface ILog
    {
        string Name { get; }

        void Debug(string messageFormat, params object[] args);

        void Info(string messageFormat, params object[] args);

        void Warning(string messageFormat, params object[] args);

        void Error(Exception exception, string messageFormat = null, params object[] args);

        void Error(string messageFormat, params object[] args);
    }

    public static class LogManager
    {
        /// <summary>
        /// Raised with each line logged, on the thread that logs it.
        /// </summary>
        public static event Action<ILog, string> LogMessage;

        public static ILog GetLogger(Type type)
        {
            // This stub builds a new logger on every call, while Catel keeps one logger per type
            // and returns that same logger each time.
            return new Log(type.FullName);
        }

        public static void FlushAll()
        {
            // This stub flushes only the Trace listeners, unlike Catel, which flushes its
            // registered batch log listeners.
            Trace.Flush();
        }

        /// <summary>
        /// The logger is named after the class that calls this method.
        /// </summary>
        public static ILog GetCurrentClassLogger()
        {
            return GetLogger(new StackFrame(1, false).GetMethod().DeclaringType);
        }

        private class Log : ILog
        {
            public Log(string name)
            {
                Name = name;
            }

            public string Name { get; private set; }

            public void Debug(string messageFormat, params object[] args)
            {
                Write("DEBUG", Format(messageFormat, args));
            }

            public void Info(string messageFormat, params object[] args)
            {
                Write("INFO", Format(messageFormat, args));
            }

            public void Warning(string messageFormat, params object[] args)
            {
                Write("WARNING", Format(messageFormat, args));
            }

            public void Error(Exception exception, string messageFormat = null, params object[] args)
            {
                Write("ERROR", (messageFormat == null ? string.Empty : Format(messageFormat, args) + ": ") + exception);
            }

            public void Error(string messageFormat, params object[] args)
            {
                Write("ERROR", Format(messageFormat, args));
            }

            // A message without arguments is taken as it is, braces and all.
            private static string Format(string messageFormat, object[] args)
            {
                return args == null || args.Length == 0 ? messageFormat : string.Format(messageFormat, args);
            }

            private void Write(string level, string message)
            {
                var line = string.Format("{0:O} [{1}] {2}: {3}", DateTime.Now, level, Name, message);
                Trace.WriteLine(line);
                LogMessage?.Invoke(this, line);
            }
        }
    }

    public static class LogExtensions
    {
        public static void ErrorWithData(this ILog log, Exception exception, string message)
        {
            log.Error(exception, "{0}", message);
        }

        public static void Warning(this ILog log, Exception exception, string messageFormat, params object[] args)
        {
            log.Warning("{0}: {1}", string.Format(messageFormat, args), exception);
        }

        public static void WarningWithData(this ILog log, Exception exception, string message)
        {
            log.Warning(exception, "{0}", message);
        }
    }
}
