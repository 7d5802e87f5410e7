/*
 * Provides a queued logger: messages passed to ULog.Log are kept only if they match an optional
 * regular-expression filter, then written to the Unity console on the singleton's next Update,
 * prefixed by a key and tinted by level. Levels form a bit mask, and entries whose level is
 * disabled are dropped at output time rather than when queued. LoggerBase lets a class log under a
 * fixed tag with a default level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace CalviLix.Util
{
    public class LoggerBase
    {
        protected string LogTag;
        /// <summary>
        /// This is the level used by the one-argument log overload; subclasses can change it.
        /// </summary>
        protected ULog.Verbose DefaultVerbose = ULog.Verbose.Debug;
        
        public LoggerBase(string tag)
        {
            LogTag = tag;
        }

        protected void log(string s, ULog.Verbose v)
        {
            ULog.Log(s, v, LogTag);
        }

        protected void log(string s)
        {
            log(s, DefaultVerbose);
        }
    }

    public class ULog : Singleton<ULog>
    {
        [System.Flags]
        public enum Verbose
        {
            Normal = 0x01,      //    0b00000001
            Quiet = 0x02,       //    0b00000010
            Debug = 0x04,       //    0b00000100
            Info = 0x08,        //    0b00001000
            Warning = 0x10,     //    0b00010000
            Error = 0x20,       //    0b00100000
            Exception = 0x40,   //    0b01000000
            All = 0x7F          //    0b01111111
        }

        /// <summary>
        /// Holds the enabled levels as a bit mask; all seven levels stay on until SetVerbose
        /// replaces it.
        /// </summary>
        public Flags m_verboseLevel = new  Flags((int)Verbose.All);
        private string m_filter = string.Empty;

        public string Filter
        {
            get { return m_filter; }
            set { m_filter = value; }
        }

        /// <summary>
        /// The message is stored as object so that an exception can be queued as well as a string.
        /// </summary>
        private struct LogEntry
        {
            public object log;
            public string key;
            public Verbose verbose;

            public LogEntry(string log, Verbose vl, string key)
                : this()
            {
                this.log = log;
                this.verbose = vl;
                this.key = key;
            }
        }

        private List<LogEntry> m_newLogs = new List<LogEntry>();

        internal static void SetFilter(string filter)
        {
            Instance.Filter = filter;
        }

        /// <summary>
        /// ORs the given levels into one mask that replaces the current one; e.g. Warning and Error
        /// give 0x30, and no arguments gives 0, which silences every level except exceptions.
        /// </summary>
        public static void SetVerbose(params Verbose[] args) 
        {
            int v = 0x00;
            foreach(var arg in args) 
            {
                v |= (int)arg;
            }
            Instance.m_verboseLevel.SetValue(v);
        }

        /// <summary>
        /// Reading Instance here creates the logger object on first use.
        /// </summary>
        public static void Log(string output, Verbose vl = Verbose.Debug, string key = null)
        {
            Instance.AddLogEntry(output, vl, key);
        }

        public void AddLogEntry(string log, Verbose vl, string key)
        {
            if(matchFilter(log, key))
                m_newLogs.Add(new LogEntry(log, vl, key));

        }

        Dictionary<Verbose, Color> m_verboseColorMap;


        /// <summary>
        /// A null or empty filter accepts everything; otherwise an entry passes if its message or
        /// its key matches. If the pattern throws, the error is reported, its exception is queued
        /// and the entry is still accepted.
        /// </summary>
        private bool matchFilter(string s, string key)
        {
            try
            {
                if (Filter != null && Filter != string.Empty)
                {
                    var regex = new System.Text.RegularExpressions
                        .Regex(Filter);
                
                    return (s != null && regex.Match(s).Success)
                           || (key != null && regex.Match(key).Success);
                }

                return true;
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogError("Match filter string: " + s + " key: " + key + " filter: " + Filter);
                ULog.LogException(e);
                return true;
            }
        }

        void Awake()
        {
            configColors();
        }

        private void configColors()
        {
            m_verboseColorMap = new Dictionary<Verbose, Color>();

            m_verboseColorMap.Add(Verbose.Normal, Color.black);
            m_verboseColorMap.Add(Verbose.Quiet, Color.black);
            m_verboseColorMap.Add(Verbose.Debug, Color.blue);
            m_verboseColorMap.Add(Verbose.Info, new Color(0.9f, 0.7f, 0.1f ));
            m_verboseColorMap.Add(Verbose.Warning, new Color(0.95f, 0.5f, 0.15f));
            m_verboseColorMap.Add(Verbose.Error, Color.red);

        }

        /// <summary>
        /// The queue is copied and emptied under a lock before any entry is written.
        /// </summary>
        void Update()
        {
            if (m_newLogs.Count > 0)
            {
                LogEntry[] entries;
                lock (m_newLogs)
                {
                    entries = m_newLogs.ToArray();
                    m_newLogs.Clear();
                }

                foreach (var entry in entries)
                {
                    LogToUnity(entry);
                }
            }
        }

        /// <summary>
        /// An empty key falls back to the level name, e.g. [Warning]. Exception entries bypass the
        /// mask; others print only if their level bit is enabled, and levels without a colour, such
        /// as All, print untinted.
        /// </summary>
        void LogToUnity(LogEntry l) {
            string key = l.key;
            if(key == null || key == String.Empty)
            {
                key = l.verbose.ToString();
            }

            string rich = "<b>[" + key + "]</b> - ";
            if (l.verbose == Verbose.Exception) UnityEngine.Debug.LogException(l.log as System.Exception);
            else if(m_verboseLevel.Has((int)l.verbose))
            {
                if (m_verboseColorMap.ContainsKey(l.verbose))
                {
                    Color c = m_verboseColorMap[l.verbose];
                    string code = "#" + ColorUtility.ToHtmlStringRGB(c);
                    rich = "<color=" + code + ">" + rich + "</color>";
                }

                UnityEngine.Debug.Log(rich + l.log);
            }
        }

        public static void LogException(System.Exception e)
        {
            // The entry skips the filter and, marked Exception, is always printed.
            LogEntry entry = new LogEntry() { log = e, verbose = Verbose.Exception};
            Instance.m_newLogs.Add(entry);
        }
    }
}
