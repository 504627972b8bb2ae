// Stand-in for the Slf logging facade (not served as a package): the members the program calls,
// handed on to log4net.
using System;

namespace Slf
{
    public interface ILogger
    {
        void Debug(string message);
        void Debug(string format, params object[] args);
        void Debug(Exception exception, string format, params object[] args);
        void Info(string message);
        void Info(string format, params object[] args);
        void Warn(string message);
        void Warn(string format, params object[] args);
        void Error(string message);
        void Error(string format, params object[] args);
        void Error(Exception exception);
        void Error(Exception exception, string format, params object[] args);
    }

    public static class LoggerService
    {
        private static readonly ILogger logger = new Log4NetLogger(log4net.LogManager.GetLogger("MotionBench"));

        public static ILogger GetLogger()
        {
            return logger;
        }

        private sealed class Log4NetLogger : ILogger
        {
            private readonly log4net.ILog log;

            public Log4NetLogger(log4net.ILog log)
            {
                this.log = log;
            }

            private static string Format(string format, object[] args)
            {
                return args == null || args.Length == 0 ? format : string.Format(format, args);
            }

            public void Debug(string message) { log.Debug(message); }
            public void Debug(string format, params object[] args) { log.Debug(Format(format, args)); }
            public void Debug(Exception exception, string format, params object[] args) { log.Debug(Format(format, args), exception); }
            public void Info(string message) { log.Info(message); }
            public void Info(string format, params object[] args) { log.Info(Format(format, args)); }
            public void Warn(string message) { log.Warn(message); }
            public void Warn(string format, params object[] args) { log.Warn(Format(format, args)); }
            public void Error(string message) { log.Error(message); }
            public void Error(string format, params object[] args) { log.Error(Format(format, args)); }
            public void Error(Exception exception) { log.Error(exception.Message, exception); }
            public void Error(Exception exception, string format, params object[] args) { log.Error(Format(format, args), exception); }
        }
    }
}
