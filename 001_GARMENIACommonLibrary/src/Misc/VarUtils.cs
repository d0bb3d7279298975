/*
 * Conversions to and from database-ready values, including DBNull for missing nullables, a quoted
 * list and a fixed date-time text. It also provides the marshalled type size that SharedMemory
 * uses to size its region.
 */
using System;
using System.Text;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class VarUtils
  {
    public static object NullableToDb<T>(Nullable<T> variable) where T : struct
    {
      if (variable.HasValue)
      {
        return variable.Value;
      }
      else return DBNull.Value;
    }

    public static Nullable<T> DbToNullable<T>(object variable) where T : struct
    {
      if (variable == DBNull.Value)
      {
        // Any other value is unboxed, which needs a boxed T exactly; a boxed int read as long?
        // throws InvalidCastException.
        return default(T?);
      }
      else return (Nullable<T>)variable;
    }

    public static string ArrayToDb<T>(Array array)
    {
      var sb = new StringBuilder();

      foreach (var i in array)
      {
        if (sb.Length > 0) { sb.Append(", "); }
        // Each element is quoted, with inner single quotes doubled, and joined by ", "; items a
        // and O'B give 'a', 'O''B'.
        var item = ((T)i).ToString();

        sb.Append("'");
        sb.Append(AddEscapeChar(item, "'", new string[] { "'" }));
        sb.Append("'");
      }
      return sb.ToString();
    }

    public static string AddEscapeChar(string input, string escapeChar, params string[] strings)
    {
      string result = input;

      foreach (var s in strings)
      {
        // Replacements run in order, each on the previous result.
        result = result.Replace(s, escapeChar + s);
      }

      return result;
    }

    public static string DateTimeToDb(DateTime value)
    {
      // Uses a 24-hour clock with whole seconds; fractions of a second are dropped.
      return value.ToString("yyyy-MM-dd HH:mm:ss");
    }

    public static string DateTimeToDb(DateTime? value)
    {
      if (!value.HasValue)
        return null;
      return DateTimeToDb(value.Value);
    }

    public static int GetSize<T>()
    {
      var t = typeof(T);

      if (t.IsValueType)
      {
        // Value types use their marshalled size, generic ones through the instance default(T); any
        // other type reports the pointer size of 4 or 8 bytes.
        if (t.IsGenericType)
          return System.Runtime.InteropServices.Marshal.SizeOf(default(T));
        else
          return System.Runtime.InteropServices.Marshal.SizeOf(t);
      }

      return IntPtr.Size;
    }
  }
}
