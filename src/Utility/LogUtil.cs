/*
 * Process-wide logger kept as a lazily created singleton; GetInstance builds it under a lock on
 * first use. Logs live in memory as named text buffers, and the constructor creates the main log
 * and the error log from UtilityMap names. Each append adds a timestamped line and, when RealTime
 * is on, calls SaveLogToDisc for that log. An error goes in full to the error log, with a short
 * summary in the main log.
 */
using System;
using System.Collections.Generic;

namespace ZenreZo.Utility
{
    public class LogUtil : ILogUtil, ILoggable
    {
        /// <summary>
        /// Field initializers run before the constructor body, so the map is ready when the
        /// constructor reads names from it.
        /// </summary>
        private readonly UtilityMap _utilityMap = new UtilityMap();

        private LogUtil()
        {
            _logs = new Dictionary<string, string>();
            _name = _utilityMap.LogName;
            RealTime = true;
            LogPath = _utilityMap.LogPath;

            // The main log must be added first, because AddLog reports through AppendLog to the
            // main log, and AppendLog ignores names it does not hold.
            AddLog(_name);
            AddLog(_utilityMap.ErrorLogName);

            AppendLog("Instantiating LogUtil");
        }

        public string LogPath { get; private set; }
        public bool RealTime { get; set; }

        public static LogUtil GetInstance()
        {
            // Double-checked: the outer test skips the lock once the instance exists, and the
            // inner test stops two threads that both saw null from each creating an instance.
            if (_self == null)
                lock (SyncLock)
                {
                    if (_self == null) _self = new LogUtil();
                }

            return _self;
        }

        public void AppendLog(string log, string message)
        {
            // An unknown log name is ignored without a message rather than created.
            if (!LogExists(log)) return;

            // Each entry is one line: a timestamp in day, month-abbreviation, two-digit year and
            // 24-hour time, then a comma, the message and CRLF.
            _logs[log] += string.Format("{0}, {1}\r\n", DateTime.Now.ToString("dd MMM yy HH:mm:ss"), message);
            if (RealTime) SaveLogToDisc(log);
        }

        public void SaveAllLogsToDisc()
        {
            foreach (var log in _logs.Keys) SaveLogToDisc(log);
        }

        public void AddLog(string log)
        {
            if (LogExists(log)) return;

            try
            {
                _logs.Add(log, "");
                AppendLog(string.Format("Log: {0} added at {1}", log, LogPath));
            }
            catch (Exception e)
            {
                AppendError("AddLog", e);
            }
        }

        public string GetLog(string log)
        {
            if (!LogExists(log))
            {
                // The missing name is written to the logs before the exception is thrown to the
                // caller.
                var e = new Exception(string.Format("{0} does not exist", log));
                AppendError("GetLog", e);
                throw e;
            }
            return _logs[log];
        }

        public void ClearLog(string log)
        {
            // The main log can never be cleared, and unknown names are ignored.
            if (!LogExists(log) || log.Equals(_utilityMap.LogName)) return;

            _logs[log] = "";
        }

        public void SaveLogToDisc(string log)
        {
        }

        private bool LogExists(string log)
        {
            return _logs.ContainsKey(log);
        }

        #region Logging

        public void AppendLog(string message)
        {
            AppendLog(_name, message);
        }

        public void AppendError(string condition, Exception e)
        {
            // The stack trace goes to the error log, and a one-line summary with the exception
            // message goes to the main log.
            AppendLog(_utilityMap.ErrorLogName, string.Format("Email Utility > {0} > {1}", condition, e.StackTrace));
            AppendLog(string.Format("[ERROR] Unable to {0} {1}", condition, e.Message));
        }

        #endregion

        #region Fields

        private static readonly object SyncLock = new object();

        private static LogUtil _self;

        private readonly string _name;

        private readonly Dictionary<string, string> _logs;

        #endregion
    }
}
