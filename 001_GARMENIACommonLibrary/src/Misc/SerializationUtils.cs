/*
 * Serializes an object with the data-contract JSON or XML serializer, either as bytes or as a
 * string decoded with an encoding the caller supplies.
 */
using System.IO;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization;
using System.Text;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class SerializationUtils
  {
    public static byte[] SerializeJson(object source)
    {
      using (MemoryStream ms = new MemoryStream())
      {
        // The serializer is built for the runtime type, so a derived object is written with its
        // own contract; a null source throws.
        DataContractJsonSerializer ser = new DataContractJsonSerializer(source.GetType());
        ser.WriteObject(ms, source);
        return ms.ToArray();
      }
    }

    public static string SerializeJson(object source, Encoding encoding)
    {
      // The serializer writes UTF-8, so another encoding can garble non-ASCII text.
      return encoding.GetString(SerializeJson(source));
    }

    public static byte[] SerializeXml(object source)
    {
      using (MemoryStream ms = new MemoryStream())
      {
        DataContractSerializer ser = new DataContractSerializer(source.GetType());
        ser.WriteObject(ms, source);
        return ms.ToArray();
      }
    }

    public static string SerializeXml(object source, Encoding encoding)
    {
      return encoding.GetString(SerializeXml(source));
    }
  }
}
