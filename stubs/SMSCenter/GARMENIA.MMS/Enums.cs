// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): its enumerations.
namespace GARMENIA.MMS.Enums
{
    /// <summary>Content-Transfer-Encoding of a MIME part.</summary>
    public enum ETransferEncodingTypes
    {
        EightBit,
        Base64
    }
}

namespace GARMENIA.MMS.Smil
{
    /// <summary>Region layout of a slide (the library's own spelling).</summary>
    public enum SlideLayoutTeamplate
    {
        Image
    }
}
