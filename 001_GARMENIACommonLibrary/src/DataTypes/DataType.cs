/*
 * Byte-backed list of value kinds; Null comes first, so it is the default value 0.
 */
namespace GARMENIA.CommonLibrary.DataTypes
{
    public enum DataType:byte
    {
        Null,
        String,
        Int,
        Byte,
        Decimal,
        Boolean,
        DateTime,
        Guid,
        Email,
        Url,
        Path,
        MessageRef,
        UserRef
    }
}
