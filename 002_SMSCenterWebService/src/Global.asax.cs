/*
 * At application start, connects to the main system over IPC and logs the start. It then creates
 * each incoming dispatcher whose flag in appSettings is true. Finally it publishes the context's
 * databases in application state; the other lifecycle handlers do nothing.
 */
using System;
using System.Configuration;
using System.Web;

namespace ZenneNia
{
    public class Global : HttpApplication
    {
        public override void Init()
        {
            base.Init();
        }

        protected void Application_Start(object sender, EventArgs e)
        {
            // The IPC connection has to come first, because the logging call and the Databases
            // lookup below both go through MainSystem.Context.
            SMSCenter.MainSystem.ConnectByIpc();
            SMSCenter.MainSystem.Context.LogWebServiceInfo("SmsCenterWebService is started xx4...");

            // bool.Parse throws if a flag is missing from appSettings or is not "true" or "false",
            // so every one of these four settings must be present for startup to finish.
            if (bool.Parse(ConfigurationManager.AppSettings["VodafoneDispatcherEnabled"]))
            {
                new SMSCenterWebService.IncomingServices.Vodafone.VodafoneIncomingMessageDispatcher();
            }

            if (bool.Parse(ConfigurationManager.AppSettings["VodafoneOptOutDispatcherEnabled"]))
            {
                new SMSCenterWebService.IncomingServices.Vodafone.VodafoneOptOutMessageDispatcher();
            }

            if (bool.Parse(ConfigurationManager.AppSettings["VodafoneDispatcherEnabled2313"]))
            {
                new SMSCenterWebService.IncomingServices.Vodafone.VodafoneIncomingMessageDispatcher2313();
            }

            if (bool.Parse(ConfigurationManager.AppSettings["VodafoneOptOutDispatcherEnabled2313"]))
            {
                new SMSCenterWebService.IncomingServices.Vodafone.VodafoneOptOutMessageDispatcher2313();
            }

            // Placed in application state so request code can read it as Application["Databases"]
            // without going back through MainSystem.
            Application["Databases"] = SMSCenter.MainSystem.Context.Databases;
        }

        protected void Session_Start(object sender, EventArgs e)
        {
        }

        protected void Application_BeginRequest(object sender, EventArgs e)
        {
        }

        protected void Application_AuthenticateRequest(object sender, EventArgs e)
        {
        }

        protected void Application_Error(object sender, EventArgs e)
        {
        }

        protected void Session_End(object sender, EventArgs e)
        {
        }

        protected void Application_End(object sender, EventArgs e)
        {
        }
    }
}
