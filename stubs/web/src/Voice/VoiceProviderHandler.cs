// Stand-in for the voice (IVR) provider's HTTP API and its missed-call script: the HTTP end (see VoiceProvider).
using System.Web;

namespace StubServices.Voice
{
    public class VoiceProviderHandler : IHttpHandler
    {
        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            VoiceProviderRequest request = VoiceProviderRequest.Read(context.Request.ContentType, context.Request.InputStream, context.Request.QueryString);
            context.Response.ContentType = "text/xml";
            context.Response.Write(VoiceProvider.Answer(request));
        }
    }
}
