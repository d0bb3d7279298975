// Stand-in for the Caldetix (Ralrovan) UDM device database server (SOAP, document/literal, namespace
// http://www.ralrovanteknoloji.com/UdmService/schemas, token header, actions
// http://sdp.ralrovan.com.tr/services/action/UDMQuery/<operation>): UDM_QuerywithMSISDN_DeviceChangebyDate answers
// per MSISDN whether a new device was taken into use after the given time (status 1, 0; -1 for an unknown MSISDN);
// UDM_QueryByMSISDN answers the device attributes and the current device, or with history all devices, per MSISDN.
using System;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixUdmService : CaldetixSoapService
    {
        protected override XNamespace Namespace => "http://www.ralrovanteknoloji.com/UdmService/schemas";

        protected override XElement Answer(XElement request, XElement header)
        {
            if (request.Name.LocalName == "UDM_QuerywithMSISDN_DeviceChangebyDateRequest")
            {
                CaldetixSubscribers data = CheckToken(header);
                DateTime time = XmlConvert.ToDateTime(Value(request, "time"), XmlDateTimeSerializationMode.Unspecified);
                return new XElement(Reply(request, "UDM_QuerywithMSISDN_DeviceChangebyDateResponse"),
                    OperationalResult(),
                    request.Elements(Namespace + "msisdn").Select(m => new XElement(Namespace + "deviceChange",
                        new XElement(Namespace + "msisdn", m.Value),
                        new XElement(Namespace + "status", DeviceChangeStatus(data.WithMsisdn(m.Value), time)))));
            }
            if (request.Name.LocalName == "UDM_QueryByMSISDNRequest")
            {
                CaldetixSubscribers data = CheckToken(header);
                bool history = XmlConvert.ToBoolean(Value(request, "history"));
                return new XElement(Reply(request, "UDM_QueryByMSISDNResponse"),
                    OperationalResult(),
                    request.Elements(Namespace + "msisdn").Select(m => new { Msisdn = m.Value, Subscriber = data.WithMsisdn(m.Value) }).Where(m => m.Subscriber != null).Select(m => new XElement(Namespace + "deviceQueryResult",
                        new XElement(Namespace + "msisdn", m.Msisdn),
                        m.Subscriber.Elements("Attribute").Select(a => new XElement(Namespace + "deviceAttribute",
                            new XElement(Namespace + "deviceAttributeId", (string)a.Attribute("id")),
                            new XElement(Namespace + "deviceAttribute", (string)a.Attribute("name")),
                            new XElement(Namespace + "deviceAttributeValueId", (string)a.Attribute("valueId")),
                            new XElement(Namespace + "deviceAttributeValue", (string)a.Attribute("value")))),
                        CaldetixSubscribers.Devices(m.Subscriber).Take(history ? int.MaxValue : 1).Select(d => new XElement(Namespace + "deviceInfo",
                            new XElement(Namespace + "imei", (string)d.Attribute("imei")),
                            new XElement(Namespace + "deviceBrand", (string)d.Attribute("brand")),
                            new XElement(Namespace + "deviceModel", (string)d.Attribute("model")),
                            new XElement(Namespace + "date", (string)d.Attribute("since")))))));
            }
            throw new CaldetixSoapFault("soap:Client", string.Format("unknown operation '{0}'", request.Name.LocalName));
        }

        private XElement OperationalResult()
        {
            return new XElement(Namespace + "result", new XElement(Namespace + "resultCode", 0), new XElement(Namespace + "resultDescription", "SUCCESS"));
        }

        private static int DeviceChangeStatus(XElement subscriber, DateTime time)
        {
            if (subscriber == null)
            {
                return -1;
            }
            // Every device but the first one used with the number came with a device change.
            var devices = CaldetixSubscribers.Devices(subscriber).ToList();
            return devices.Take(devices.Count - 1).Any(d => CaldetixSubscribers.Date(d, "since") > time) ? 1 : 0;
        }
    }
}
