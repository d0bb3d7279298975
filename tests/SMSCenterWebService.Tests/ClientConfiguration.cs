using System;
using System.Configuration;
using System.Reflection;
using System.Web.Hosting;

namespace SMSCenterWebService.Tests
{
    /// <summary>
    /// Under Mono the first use of System.Web.Hosting (the core stand-in's paths) puts in ASP.NET's configuration system,
    /// which does not read this assembly's config file (appSettings, WCF client endpoints): this puts the client one back.
    /// </summary>
    public static class ClientConfiguration
    {
        public static void Restore()
        {
            // Reading a hosting path first makes ASP.NET install its configuration system now, so
            // it cannot replace the client system set below later on.
            _ = HostingEnvironment.ApplicationPhysicalPath;
            Type clientConfiguration = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            MethodInfo changeConfiguration = typeof(ConfigurationManager).GetMethod("ChangeConfigurationSystem", BindingFlags.NonPublic | BindingFlags.Static);
            // Both members are non-public and found by name. If either is missing, the swap is
            // skipped and configuration stays as it was.
            if (clientConfiguration != null && changeConfiguration != null)
                changeConfiguration.Invoke(null, new[] { Activator.CreateInstance(clientConfiguration, true) });
        }
    }
}
