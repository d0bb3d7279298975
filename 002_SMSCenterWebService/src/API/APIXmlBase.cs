/*
 * Provides XML helpers for API handlers derived from APIBase: reading nodes by XPath, either
 * required or optional, and building response documents. Each response root is a packet element
 * with version "1.0" and a type attribute. Successful replies use type "ok", and handlers append
 * their payload under that root, as XmlOpenSession does with a sessionId element. An APIException
 * becomes a packet of type "error" holding an error element with a three-digit code, the message
 * and a nested debug trace of the whole exception chain. PermissionResultStatus is a plain holder
 * pairing an affected count with a description.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ZenneNia.API;

namespace SMSCenterWebService.API
{
    public abstract class APIXmlBase : APIBase
    {

        #region XML Base Methods

        /// <summary>
        /// Wraps the single path in an array, so both overloads share one lookup loop and one error
        /// message.
        /// </summary>
        public XmlNode GetXmlNode(XmlNode source, string xpath, bool isMustExist)
        {
            return GetXmlNode(source, new string[] { xpath }, isMustExist);
        }

        /// <summary>
        /// Tries each XPath against source in the given order and returns the first node found. If
        /// nothing matches and isMustExist is true, it throws APIException with XmlNodeMissing and
        /// lists every path joined by ", ", so ["a","b"] gives "node 'a, b' not exist.". Otherwise
        /// it returns null. An empty path list counts as no match.
        /// </summary>
        public XmlNode GetXmlNode(XmlNode source, IEnumerable<string> xpath, bool isMustExist)
        {
            foreach (var item in xpath)
            {
                XmlNode node = source.SelectSingleNode(item);
                if (node != null) return node;
            }
            if (isMustExist) throw new APIException(APIError.XmlNodeMissing, String.Format("node '{0}' not exist.", String.Join(", ", xpath)));
            return null;
        }


        #endregion

        #region Xml Response Structure

        protected XmlDocument GetResponsePacket()
        {
            return GetResponsePacket("ok");
        }

        protected XmlDocument GetResponsePacket(string type)
        {
            XmlDocument xml = new XmlDocument();
            XmlElement packetNode = xml.CreateElement("packet");
            XmlAttribute pVersion = xml.CreateAttribute("version");
            pVersion.InnerText = "1.0";
            packetNode.Attributes.Append(pVersion);
            XmlAttribute pType = xml.CreateAttribute("type");
            pType.InnerText = type;
            packetNode.Attributes.Append(pType);
            xml.AppendChild(packetNode);
            return xml;
        }

        /// <summary>
        /// The error element is created by the same XmlDocument it is appended to, because
        /// XmlDocument rejects nodes created by another document. That is why the header document
        /// is passed into GetErrorNode.
        /// </summary>
        public XmlDocument GetResponsePacket(APIException exception)
        {
            var xml = GetResponseHeader("error");
            var errorNode = GetErrorNode(exception, xml);
            xml.DocumentElement.AppendChild(errorNode);
            return xml;
        }

        private XmlDocument GetResponseHeader(string type)
        {
            XmlDocument xml = new XmlDocument();
            XmlElement packetNode = xml.CreateElement("packet");
            XmlAttribute pVersion = xml.CreateAttribute("version");
            pVersion.InnerText = "1.0";
            packetNode.Attributes.Append(pVersion);
            XmlAttribute pType = xml.CreateAttribute("type");
            pType.InnerText = type;
            packetNode.Attributes.Append(pType);
            xml.AppendChild(packetNode);
            return xml;
        }

        private XmlNode GetErrorNode(Exception exception, XmlDocument xmlDocument)
        {
            // Any exception that is not an APIException is reported under the Unknown code, but
            // its message still fills description.
            APIError apiErrorCode = APIError.Unknown;
            if (exception is APIException) apiErrorCode = (exception as APIException).ErrorCode;

            XmlElement error = xmlDocument.CreateElement("error");
            XmlElement code = xmlDocument.CreateElement("code");
            // The "000" format pads to at least three digits: 7 becomes "007" and 42 becomes
            // "042", while 1234 stays "1234".
            code.InnerText = ((int)apiErrorCode).ToString("000");
            error.AppendChild(code);
            XmlElement description = xmlDocument.CreateElement("description");
            description.InnerText = exception.Message;
            error.AppendChild(description);
            XmlElement debug = xmlDocument.CreateElement("debug");
            // node is the current insertion point. Each inner exception opens an innerException
            // element under the previous level, so a chain A→B yields debug/type A, message A,
            // innerException/(type B, message B). The loop stops at the first exception without an
            // inner one.
            XmlElement node = debug;
            Exception currentException = exception;
            do
            {
                XmlElement type = xmlDocument.CreateElement("type");
                type.InnerText = currentException.GetType().Name;
                node.AppendChild(type);
                XmlElement message = xmlDocument.CreateElement("message");
                message.InnerText = currentException.Message;
                node.AppendChild(message);
                if (currentException.InnerException != null)
                {
                    XmlElement innerException = xmlDocument.CreateElement("innerException");
                    node.AppendChild(innerException);
                    node = innerException;
                    currentException = currentException.InnerException;
                }
                else break;
            } while (true);
            error.AppendChild(debug);
            return error;
        }

        #endregion

        #region XML_OPEN session operation

        /// <summary>
        /// The session id is written exactly as passed, and nodeOpenSession is not read.
        /// </summary>
        protected XmlDocument XmlOpenSession(XmlNode nodeOpenSession, string sessionId)
        {
            XmlDocument xml = GetResponsePacket();
            XmlElement sessionIdNode = xml.CreateElement("sessionId");
            sessionIdNode.InnerText = sessionId;
            xml.DocumentElement.AppendChild(sessionIdNode);
            return xml;
        }

        #endregion
    }

    public class PermissionResultStatus
    {
        public int AffectedCount { get; set; }
        public string Description { get; set; }
    }
}
