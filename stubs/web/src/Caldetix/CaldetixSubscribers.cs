// Stand-in for the Caldetix (Ralrovan) operator's subscriber and device data and its session store: the service
// accounts, subscribers (ID numbers, MSISDNs, segments, SIM changes) and devices, read from
// App_Data/caldetix-subscribers.xml; the session ids handed out by the authentication stand-in, held in memory.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Hosting;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixSubscribers
    {
        private static readonly Dictionary<string, DateTime> sessions = new Dictionary<string, DateTime>();

        /// <summary>How long a session id handed out by the authentication service stays valid.</summary>
        public static TimeSpan SessionTimeout = TimeSpan.FromMinutes(10);

        /// <summary>The data file; by default App_Data/caldetix-subscribers.xml of the /stubs application.</summary>
        public static string DataFile = Path.Combine(HostingEnvironment.ApplicationPhysicalPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", "caldetix-subscribers.xml");

        private XElement data;

        public static CaldetixSubscribers Load()
        {
            return new CaldetixSubscribers { data = XDocument.Load(DataFile).Root };
        }

        public static string OpenSession()
        {
            string sessionId = Guid.NewGuid().ToString("N");
            lock (sessions) sessions[sessionId] = DateTime.UtcNow.Add(SessionTimeout);
            return sessionId;
        }

        public static bool IsSession(string sessionId)
        {
            DateTime expires;
            lock (sessions) return sessionId != null && sessions.TryGetValue(sessionId, out expires) && expires > DateTime.UtcNow;
        }

        public bool IsAccount(string spId, string serviceVariantId, string password)
        {
            return data.Elements("Account").Any(a => (string)a.Attribute("spId") == spId && (string)a.Attribute("serviceVariantId") == serviceVariantId && (string)a.Attribute("password") == password);
        }

        public IEnumerable<XElement> WithTckno(string tckno)
        {
            return data.Elements("Subscriber").Where(s => (string)s.Attribute("tckno") == tckno);
        }

        /// <summary>The subscriber of an MSISDN, given with or without the country code 90; null when unknown.</summary>
        public XElement WithMsisdn(string msisdn)
        {
            string international = msisdn.Length == 10 ? "90" + msisdn : msisdn;
            return data.Elements("Subscriber").FirstOrDefault(s => (string)s.Attribute("msisdn") == international);
        }

        /// <summary>The devices used with a subscriber's number, newest first.</summary>
        public static IEnumerable<XElement> Devices(XElement subscriber)
        {
            return subscriber.Elements("Device").OrderByDescending(d => Date(d, "since"));
        }

        public static DateTime Date(XElement element, string attribute)
        {
            return DateTime.Parse((string)element.Attribute(attribute), CultureInfo.InvariantCulture);
        }
    }
}
