// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): one media object of a slide.
namespace GARMENIA.MMS.Smil
{
    public class MediaData
    {
        public byte[] Data { get; set; }

        public string MimeType { get; set; }

        public int SlideIndex { get; set; }

        public string FileName { get; set; }
    }
}
