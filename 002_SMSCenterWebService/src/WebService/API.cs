/*
 * Names this API by overriding APIName with a fixed SOAP path.
 */
using ZenneNia.API;

namespace ZenneNia.WebService
{
    public class API: APIBase
    {
        public override string APIName { get {return "/services/soap";}}
    }
}
