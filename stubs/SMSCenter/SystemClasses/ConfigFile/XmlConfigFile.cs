// Stand-in for the SMS-center core: XML configuration files (SMSCenter.SystemClasses.ConfigFile).
// A class derived from XmlConfigFile marks its public string fields with [Config("default")]; the constructor
// fills each such field from the element of the same name under the root of the XML file, or with the
// attribute's default value when the file or the element is missing. A relative path is taken from the web root.
using System;
using System.IO;
using System.Reflection;
using System.Xml;

namespace SMSCenter.SystemClasses.ConfigFile
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ConfigAttribute : Attribute
    {
        public ConfigAttribute(string defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public string DefaultValue { get; private set; }
    }

    public abstract class XmlConfigFile
    {
        protected XmlConfigFile(string configFilePath)
        {
            ConfigFilePath = string.IsNullOrEmpty(configFilePath) ? null : SystemContext.ResolvePath(configFilePath);
            Load();
        }

        public string ConfigFilePath { get; private set; }

        private void Load()
        {
            XmlElement root = null;
            if (ConfigFilePath != null && File.Exists(ConfigFilePath))
            {
                var document = new XmlDocument { XmlResolver = null };
                document.Load(ConfigFilePath);
                root = document.DocumentElement;
            }
            else
            {
                MainSystem.Context.LogWebServiceInfoFormat("XmlConfigFile {0}: file '{1}' not found, default values are used.", GetType().Name, ConfigFilePath);
            }

            foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var attribute = (ConfigAttribute)Attribute.GetCustomAttribute(field, typeof(ConfigAttribute));
                if (attribute == null) continue;
                XmlNode node = root == null ? null : root.SelectSingleNode(field.Name);
                field.SetValue(this, node != null ? node.InnerText.Trim() : attribute.DefaultValue);
            }
        }
    }
}
