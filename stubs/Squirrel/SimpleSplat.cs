// Stand-in for the Squirrel library's SimpleSplat logging (the library is not served here):
// IEnableLogger and this.Log(), whose logger writes each line with its level through Trace.
using System;
using System.Diagnostics;

namespace Squirrel.SimpleSplat
{
    public interface IEnableLogger
    {
    }

    public static class EnableLoggerExtensions
    {
        public static Logger Log(this IEnableLogger self)
        {
            return new Logger(self.GetType().Name);
        }
    }

    public class Logger
    {
        readonly string _source;

        public Logger(string source)
        {
            _source = source;
        }

        public void Info(string format, params object[] args)
        {
            Trace.WriteLine(_source + ": " + string.Format(format, args), "INFO");
        }

        public void WarnException(string message, Exception exception)
        {
            Trace.WriteLine(_source + ": " + message + ": " + exception, "WARN");
        }
    }
}
