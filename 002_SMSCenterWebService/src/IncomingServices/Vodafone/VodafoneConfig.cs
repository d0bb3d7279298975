/*
 * Typed settings for the polling dispatcher, loaded through the XmlConfigFile base from the path
 * held in the VodafoneIncomingConfigPath app setting. Each public field carries a ConfigAttribute
 * default, all empty except ServiceUrl. VodafoneIncomingMessageDispatcher reads these fields once
 * at construction and on every polling tick.
 */
using System.Configuration;
using SMSCenter.SystemClasses.ConfigFile;
using System.ComponentModel;

namespace SMSCenterWebService.IncomingServices.Vodafone
{
    public class VodafoneConfig : XmlConfigFile
    {
        private const string configFilePath = @"D:\SMSCenter2\webservice\IncomingServices\Vodafone\VodafoneIncomingConfig.xml";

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
        /// Kept as a string and parsed as whole seconds by the dispatcher; an empty or non-numeric
        /// value stops its polling timer from being created.
        /// </summary>
        [Description("gelen mesajları sorgulama periyodu")]
        [ConfigAttribute("")]
        public string DispatchSecond;
        /// <summary>
        /// The file location comes from the app setting, so the base receives null when that key is
        /// missing.
        /// </summary>
        public VodafoneConfig()
            : base(ConfigurationManager.AppSettings["VodafoneIncomingConfigPath"])
        {
        }
    }
}
