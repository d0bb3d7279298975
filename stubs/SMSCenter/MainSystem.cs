// Stand-in for the SMS-center core system (SMSCenter.MainSystem), which the web service reaches over IPC.
// The real system cannot be had: this in-process replacement keeps its state in memory, loads its users and
// settings from the data file named by the appSetting "SMSCenterDataFile", and logs to the file named by
// the appSetting "SMSCenterLogFile".
using System;
using System.Configuration;
using System.IO;
using System.Web.Hosting;

namespace SMSCenter
{
    public static class MainSystem
    {
        private static SystemContext context;

        public static SystemContext Context
        {
            get
            {
                if (context == null) ConnectByIpc();
                return context;
            }
        }

        public static void ConnectByIpc()
        {
            lock (typeof(MainSystem))
            {
                if (context == null) context = new SystemContext(SMSCenterData.Load(SystemContext.ResolvePath(Setting("SMSCenterDataFile", "App_Data/SMSCenterData.xml"))));
            }
        }

        /// <summary>Drops the connected context; the next use loads the data file again.</summary>
        public static void Reset()
        {
            context = null;
        }

        internal static string Setting(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }
    }

    public partial class SystemContext
    {
        private static readonly object logLock = new object();

        public SMSCenterData Data { get; private set; }

        public DatabaseList Databases { get; private set; }

        public SystemPaths Paths { get; private set; }

        public SystemContext(SMSCenterData data)
        {
            Data = data;
            Databases = new DatabaseList { System = new Database { ConnectionString = MainSystem.Setting("SMSCenterConnectionString", "Data Source=127.0.0.1;Initial Catalog=SMSCenter;Integrated Security=True;Connect Timeout=2") } };
            Paths = new SystemPaths { Tmp = ResolvePath(MainSystem.Setting("SMSCenterTmpPath", Path.GetTempPath())), System = ResolvePath(MainSystem.Setting("SMSCenterSystemPath", "App_Data")) };
            Directory.CreateDirectory(Paths.Tmp);
            Initialize();
        }

        partial void Initialize();

        /// <summary>A relative path is taken from the web root (or the current folder outside a host).</summary>
        public static string ResolvePath(string path)
        {
            if (Path.IsPathRooted(path)) return path;
            string root = HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory;
            return Path.GetFullPath(Path.Combine(root, path));
        }

        public void LogWebServiceInfo(string message)
        {
            WriteLog("INFO", message);
        }

        public void LogWebServiceInfoFormat(string format, params object[] args)
        {
            WriteLog("INFO", args == null || args.Length == 0 ? format : string.Format(format, args));
        }

        public void LogWebServiceError(string message, Exception ex)
        {
            WriteLog("ERROR", message + " " + ex);
        }

        public void LogWebServiceError(Exception ex)
        {
            WriteLog("ERROR", ex.ToString());
        }

        public void LogSystemError(string message, Exception ex)
        {
            WriteLog("SYSTEM-ERROR", message + " " + ex);
        }

        private static void WriteLog(string level, string message)
        {
            string file = ResolvePath(MainSystem.Setting("SMSCenterLogFile", "App_Data/smscenter.log"));
            lock (logLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(file));
                File.AppendAllText(file, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine));
            }
        }
    }

    public class DatabaseList
    {
        public Database System { get; set; }
    }

    public class Database
    {
        public string ConnectionString { get; set; }
    }

    public class SystemPaths
    {
        public string Tmp { get; set; }

        public string System { get; set; }
    }
}
