// Stand-in for the server's logging library: writes log4net-style lines to <root>\orchidtmp\LTLogger\w3wp\log.txt at the level set in <dat>\ltlogconf.xml.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using IXVEVO.PC.Common.Configuration;

namespace IXVEVO.LT.Logger
{
    public partial interface ILTLogger
    {
        void Entry(string method);
        void Exit(string method);
        void Debug(string message);
        void Debug(string message, Exception ex);
        void Debug(Func<string> message);
        void DebugEx(string format, params object[] args);
        bool IsDebugEnabled();
        void Info(string message);
        void Warn(string message);
        void Warn(string message, Exception ex);
        void Error(string message);
        void Error(Exception ex);
        void Error(string message, Exception ex);
        void ErrorEx(string format, params object[] args);
        void Fatal(string message);
        void Fatal(string message, Exception ex);
    }

    public static partial class LTLogger
    {
        private static readonly object _sync = new object();
        private static DateTime _confStamp;
        private static int _threshold = Level("Error");

        public static ILTLogger GetLogger(Type type)
        {
            return new TypeLogger(type == null ? "" : type.FullName);
        }

        private static int Level(string name)
        {
            switch ((name ?? "").ToUpperInvariant())
            {
                case "DEBUG": case "ALL": return 0;
                case "INFO": return 1;
                case "WARN": return 2;
                case "ERROR": return 3;
                case "FATAL": return 4;
                case "OFF": return 5;
                default: return 3;
            }
        }

        private static string LogFile
        {
            get { return Path.Combine(LocalInstallation.GetRootDirectoryPath(), "orchidtmp", "LTLogger", "w3wp", "log.txt"); }
        }

        /// <summary>The root level of ltlogconf.xml, read again whenever the file changes.</summary>
        internal static int Threshold
        {
            get
            {
                try
                {
                    var conf = Path.Combine(LocalInstallation.GetDatDirectoryPath(), "ltlogconf.xml");
                    var stamp = File.Exists(conf) ? File.GetLastWriteTimeUtc(conf) : DateTime.MinValue;
                    if (stamp != _confStamp)
                    {
                        _confStamp = stamp;
                        var level = stamp == DateTime.MinValue ? null : XDocument.Load(conf).Descendants("root").Elements("level").Select(l => (string)l.Attribute("value")).FirstOrDefault();
                        _threshold = Level(level);
                    }
                }
                catch (Exception)
                {
                }
                return _threshold;
            }
        }

        internal static void Write(string level, string logger, string message, Exception ex)
        {
            if (Level(level) < Threshold)
                return;
            var line = string.Format("{0:yyyy-MM-dd HH:mm:ss,fff} [{1}] {2} {3} - {4}{5}", DateTime.Now, Thread.CurrentThread.ManagedThreadId,
                level.ToUpperInvariant(), logger, message, ex == null ? "" : Environment.NewLine + ex);
            try
            {
                lock (_sync)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(LogFile));
                    File.AppendAllText(LogFile, line + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }

        private class TypeLogger : ILTLogger
        {
            private readonly string _name;
            public TypeLogger(string name) { _name = name; }
            public void Entry(string method) { Write("Debug", _name, "Entry " + method, null); }
            public void Exit(string method) { Write("Debug", _name, "Exit " + method, null); }
            public void Debug(string message) { Write("Debug", _name, message, null); }
            public void Debug(string message, Exception ex) { Write("Debug", _name, message, ex); }
            public void Debug(Func<string> message) { if (IsDebugEnabled()) Write("Debug", _name, message(), null); }
            public void DebugEx(string format, params object[] args) { Write("Debug", _name, SafeFormat(format, args), null); }
            public bool IsDebugEnabled() { return Threshold == 0; }
            public void Info(string message) { Write("Info", _name, message, null); }
            public void Warn(string message) { Write("Warn", _name, message, null); }
            public void Warn(string message, Exception ex) { Write("Warn", _name, message, ex); }
            public void Error(string message) { Write("Error", _name, message, null); }
            public void Error(Exception ex) { Write("Error", _name, ex == null ? "" : ex.Message, ex); }
            public void Error(string message, Exception ex) { Write("Error", _name, message, ex); }
            public void ErrorEx(string format, params object[] args) { Write("Error", _name, SafeFormat(format, args), args == null ? null : args.OfType<Exception>().FirstOrDefault()); }
            public void Fatal(string message) { Write("Fatal", _name, message, null); }
            public void Fatal(string message, Exception ex) { Write("Fatal", _name, message, ex); }

            private static string SafeFormat(string format, object[] args)
            {
                try { return args == null || args.Length == 0 ? format : string.Format(format, args); }
                catch (FormatException) { return format; }
            }
        }
    }
}
