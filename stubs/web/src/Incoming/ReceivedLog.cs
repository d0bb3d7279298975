// Part of the stand-in for a customer's receiver service: what the receiver got is appended to
// App_Data/received.log of the /stubs application, one line per call, so a run can read it.
using System;
using System.IO;
using System.Web.Hosting;

namespace StubServices.Incoming
{
    public static class ReceivedLog
    {
        private static readonly object fileLock = new object();

        public static string FilePath
        {
            get { return Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", "received.log"); }
        }

        public static void Write(string line)
        {
            lock (fileLock)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
                File.AppendAllText(FilePath, string.Format("{0:yyyy-MM-dd HH:mm:ss.fff} {1}{2}", DateTime.Now, line.Replace("\r", "\\r").Replace("\n", "\\n"), Environment.NewLine));
            }
        }
    }
}
