// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): an MMS made of image/text slides,
// written out as SMIL (the presentation part of the MMS) and as the one-line-per-slide text sent to Avea.
using System;
using System.Collections.Generic;
using System.Security;
using System.Text;

namespace GARMENIA.MMS.Smil
{
    public class MmsDocument
    {
        public List<MmsSlide> Slides { get; } = new List<MmsSlide>();

        /// <summary>The SMIL text: a root layout as large as the largest slide, an image region and one &lt;par&gt; per slide.</summary>
        public string ToSmil()
        {
            int width = 0;
            int height = 0;
            bool hasText = false;
            foreach (MmsSlide slide in Slides)
            {
                width = Math.Max(width, slide.Width);
                height = Math.Max(height, slide.Height);
                hasText |= slide.Text != null;
            }

            var body = new StringBuilder();
            foreach (MmsSlide slide in Slides)
            {
                body.AppendFormat("<par dur=\"{0}ms\">", (long)slide.Duration.TotalMilliseconds);
                if (slide.Image != null)
                    body.AppendFormat("<img src=\"{0}\" region=\"{1}\"/>", SecurityElement.Escape(slide.Image.FileName), slide.LayoutTemplate);
                if (slide.Text != null)
                    body.AppendFormat("<text src=\"{0}\" region=\"Text\"/>", SecurityElement.Escape(slide.Text.FileName));
                body.Append("</par>");
            }

            return SmilWriter.Build(width, height, hasText, body.ToString());
        }

        /// <summary>The Avea text: one line per slide, "slide=N;dur=MS;image=MIME:FILE[;text=MIME:FILE]".</summary>
        public string ToAveaText()
        {
            var text = new StringBuilder();
            int number = 1;
            foreach (MmsSlide slide in Slides)
            {
                text.AppendFormat("slide={0};dur={1}", number++, (long)slide.Duration.TotalMilliseconds);
                if (slide.Image != null)
                    text.AppendFormat(";image={0}:{1}", slide.Image.MimeType, slide.Image.FileName);
                if (slide.Text != null)
                    text.AppendFormat(";text={0}:{1}", slide.Text.MimeType, slide.Text.FileName);
                text.Append("\r\n");
            }
            return text.ToString();
        }
    }

    internal static class SmilWriter
    {
        public static string Build(int width, int height, bool hasText, string body)
        {
            var smil = new StringBuilder();
            smil.Append("<smil><head><layout>");
            smil.AppendFormat("<root-layout width=\"{0}\" height=\"{1}\"/>", width, height);
            smil.AppendFormat("<region id=\"Image\" top=\"0\" left=\"0\" width=\"100%\" height=\"{0}\" fit=\"meet\"/>", hasText ? "80%" : "100%");
            if (hasText)
                smil.Append("<region id=\"Text\" top=\"80%\" left=\"0\" width=\"100%\" height=\"20%\" fit=\"scroll\"/>");
            smil.Append("</layout></head><body>");
            smil.Append(body);
            smil.Append("</body></smil>");
            return smil.ToString();
        }
    }
}
