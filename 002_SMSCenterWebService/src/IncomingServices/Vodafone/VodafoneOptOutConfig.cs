/*
 * Typed settings read by the XmlConfigFile base from the path in the VodafoneOptOutConfigPath app
 * setting. The fields mirror the incoming-message configs: credentials, short number, service URL
 * and polling interval. Every default is empty except ServiceUrl, so the file has to supply the
 * credentials and the number.
 */
using SMSCenter.SystemClasses.ConfigFile;
using System.ComponentModel;
using System.Configuration;

namespace SMSCenterWebService.IncomingServices.Vodafone
{
    public class VodafoneOptOutConfig : XmlConfigFile
    {
        private const string configFilePath = @"D:\SMSCenter2\webservice\IncomingServices\Vodafone\VodafoneOptOutConfig.xml";

        [Description("gateway in vodafone servisindeki kullanıcı adı.")]
        [ConfigAttribute("")]
        public string UserName;
        [Description("gateway in vodafone servisindeki şifresi.")]
        [ConfigAttribute("")]
        public string Password;
        [Description("gateway in vodafone servisindeki kısa numarası")]
        [ConfigAttribute("")]
        public string ShortNumber;
        [Description("sms gönderiminde kullanılan url adresi")]
        [ConfigAttribute(@"http://httpsms.vodafone.com.tr/httpsms/sms")]
        public string ServiceUrl;
        /// <summary>
        /// Held as a string; a reader that needs seconds has to parse it, and an empty default
        /// would fail that parse.
        /// </summary>
        [Description("gelen mesajları sorgulama periyodu")]
        [ConfigAttribute("")]
        public string DispatchSecond;
        /// <summary>
        /// The base receives null as its path when the app setting key is missing.
        /// </summary>
        public VodafoneOptOutConfig()
            : base(ConfigurationManager.AppSettings["VodafoneOptOutConfigPath"])
        {
        }
    }
}
