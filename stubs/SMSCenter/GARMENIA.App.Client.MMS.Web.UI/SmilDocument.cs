// Stand-in for the maker's MMS web client library (GARMENIA.App.Client.MMS.Web.UI, absent): a SMIL document made of
// video slides, written out as SMIL and as the one-line-per-slide text sent to Avea.
using System.Collections.Generic;
using System.IO;
using System.Security;
using System.Text;
using GARMENIA.MMS.Smil;

namespace GARMENIA.App.Client.MMS.Web.UI
{
    public class SmilDocument
    {
        /// <summary>QCIF, the frame size of the MMS videos.</summary>
        private const int VideoWidth = 176;
        private const int VideoHeight = 144;

        private readonly List<KeyValuePair<string, int>> videoSlides = new List<KeyValuePair<string, int>>();

        /// <summary>Adds a slide showing the video file <paramref name="filePath"/> for <paramref name="duration"/> milliseconds.</summary>
        public void AddVideoSlide(string filePath, int duration)
        {
            videoSlides.Add(new KeyValuePair<string, int>(filePath, duration));
        }

        public string BuildSmilText()
        {
            var body = new StringBuilder();
            foreach (var slide in videoSlides)
                body.AppendFormat("<par dur=\"{0}ms\"><video src=\"{1}\" region=\"Image\"/></par>", slide.Value, SecurityElement.Escape(Path.GetFileName(slide.Key)));
            return SmilWriter.Build(VideoWidth, VideoHeight, false, body.ToString());
        }

        /// <summary>The Avea text: one line per slide, "slide=N;dur=MS;video=FILEPATH".</summary>
        public string BuildAveaMMSText()
        {
            var text = new StringBuilder();
            int number = 1;
            foreach (var slide in videoSlides)
                text.AppendFormat("slide={0};dur={1};video={2}\r\n", number++, slide.Value, slide.Key);
            return text.ToString();
        }
    }
}
