// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): one slide (SMIL <par>) of an MMS.
using System;

namespace GARMENIA.MMS.Smil
{
    public class MmsSlide
    {
        public TimeSpan Duration { get; set; }

        public int Height { get; set; }

        public int Width { get; set; }

        public MediaData Image { get; set; }

        public MediaData Text { get; set; }

        public SlideLayoutTeamplate LayoutTemplate { get; set; }

        public int DataLength { get; set; }
    }
}
