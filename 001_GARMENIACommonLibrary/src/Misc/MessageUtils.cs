/*
 * Splits text into SMS-sized parts under four counting schemes. The first two schemes weigh each
 * character by table lookup at one or two units, or at zero for characters in no table, which are
 * dropped from the output. The weighted total decides whether the text fits in one part; otherwise
 * parts are filled up to a smaller per-part limit. The first scheme replaces turkishCharTable
 * characters through ReplaceTurkishChar, while the second weighs them as two units and keeps them.
 * The last two schemes count plain string length and cut at fixed sizes.
 */
using System;
using System.Collections.Generic;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class MessageUtils
  {
    /// <summary>
    /// Weight lookup tables, set once in the static constructor and only read afterwards.
    /// </summary>
    private static readonly string gsmCharTable;
    private static readonly string doubleCharTable;
    private static readonly string turkishCharTable;

    static MessageUtils()
    {
      gsmCharTable = "@£$¥èéùìòÇ\rØø\nÅåΔ_ΦΓΛΩΠΨΣΘΞ`ÆæßÉ !\"#¤%&'()*+,-./0123456789:;<=>?¡ABCDEFGHIJKLMNOPQRSTUVWXYZÄÖÑÜ`¿abcdefghijklmnopqrstuvwxyzäöñüà";
      doubleCharTable = "{}[]\\|^~€";
      turkishCharTable = "ŞşçĞğİı";
    }

    #region  Sms...

    /// <summary>
    /// Whole-message and per-part limits, in weight units, for GetSmsMessageParts.
    /// </summary>
    private const int smsSinglePartSize = 160;
    private const int smsSizePerPart = 153;

    /// <summary>
    /// Weight under this scheme: 1 for gsmCharTable and turkishCharTable characters, 2 for
    /// doubleCharTable characters, 0 for anything else.
    /// </summary>
    public static int GetSmsCharacterLength(char input)
    {
      if (gsmCharTable.IndexOf(input) > -1)
        return 1;
      else if (doubleCharTable.IndexOf(input) > -1)
        return 2;
      else if (turkishCharTable.IndexOf(input) > -1)
        return 1;
      else
        return 0;
    }

    public static int GetSmsMessageLength(string messageContent)
    {
      int l = 0;
      if (!string.IsNullOrEmpty(messageContent))
      {
        foreach (var _char in messageContent)
        {
          l += GetSmsCharacterLength(_char);
        }
      }

      return l;
    }

    public static string[] GetSmsMessageParts(string messageContent)
    {
      if (string.IsNullOrEmpty(messageContent))
      {
        return new string[] { };
      }
      else
      {
        var length = GetSmsMessageLength(messageContent);

        var chars = messageContent.ToCharArray();

        // The text fits one part, which is rebuilt with zero-weight characters removed and
        // turkishCharTable characters replaced, so it can be shorter than the input.
        if (length <= smsSinglePartSize)
        {
          var message = string.Empty;
          for (int i = 0; i < chars.Length; i++)
          {
            var _char = chars[i];
            int _charLength = GetSmsCharacterLength(_char);
            if (_charLength > 0)
            {
              if (turkishCharTable.IndexOf(_char) > -1)
                message += ReplaceTurkishChar(_char);
              else
                message += _char.ToString();
            }
          }

          return new string[] { message };
        }
        else
        {
          // unitCharSize is the weight of the part being built and message is its text; a part
          // closes when the weight reaches exactly 153 or the input ends.
          int unitCharSize = 0;
          var list = new List<string>();
          var message = string.Empty;
          for (int i = 0; i < chars.Length; i++)
          {
            var _char = chars[i];
            int _charLength = GetSmsCharacterLength(_char);

            if (_charLength > 0)
            {
              if (turkishCharTable.IndexOf(_char) > -1)
                message += ReplaceTurkishChar(_char);
              else
                message += _char.ToString();
              unitCharSize += _charLength;
            }

            if (
              (
                unitCharSize == smsSizePerPart
              ) ||
              (
                unitCharSize > 0 && i == chars.Length - 1
              )
            )
            {
              // Reached here only on the last character. If that character pushed the weight past
              // 153, two parts are added: the text without it, and the character alone. For
              // example, 152 units followed by a final two-unit character give parts of 152 and 2
              // units.
              if (unitCharSize > smsSizePerPart)
              {
                // Dropping only the last character works because ReplaceTurkishChar returns one
                // character, so each appended piece is one character long.
                list.Add(message.Substring(0, message.Length - 1));
                list.Add(message.Substring(message.Length - 1));
              }
              else
              {
                list.Add(message);
                message = string.Empty;
                unitCharSize = 0;
              }
            }
            else if (unitCharSize > smsSizePerPart)
            {
              // A two-unit character arriving at 152 units gives 154. It is taken back out of the
              // text and the weight, the 152-unit part is closed, and i-- makes the loop read that
              // character again to start the next part.
              message = message.Substring(0, message.Length - 1);
              unitCharSize -= _charLength;
              list.Add(message);
              message = string.Empty;
              unitCharSize = 0;
              i--;
            }
          }
          return list.ToArray();
        }
      }
    }

    /// <summary>
    /// Maps each turkishCharTable character to a single ASCII letter; any other character is
    /// returned unchanged.
    /// </summary>
    private static string ReplaceTurkishChar(char _char)
    {
      switch (_char)
      {
        case 'Ş':
          return "S";
        case 'ş':
          return "s";
        case 'ç':
          return "c";
        case 'Ğ':
          return "G";
        case 'ğ':
          return "g";
        case 'İ':
          return "I";
        case 'ı':
          return "i";
      }
      return _char.ToString();
    }

    #endregion  Sms...


    #region  UnicodeSms...

    private const int unicodeSmsSinglePartSize = 70;
    private const int unicodeSmsSizePerPart = 67;

    /// <summary>
    /// Plain UTF-16 length, or 0 for null or empty input.
    /// </summary>
    public static int GetUnicodeSmsMessageLength(string messageContent)
    {
      if (string.IsNullOrEmpty(messageContent))
      {
        return 0;
      }
      else
        return messageContent.Length;
    }

    public static string[] GetUnicodeSmsMessageParts(string messageContent)
    {
      if (string.IsNullOrEmpty(messageContent))
      {
        return new string[] { };
      }
      else
      {
        var length = GetUnicodeSmsMessageLength(messageContent);

        // Up to 70 characters are returned unchanged. Longer text is cut into consecutive
        // 67-character slices with the remainder last, so 140 characters give 67, 67 and 6.
        if (length <= unicodeSmsSinglePartSize)
        {
          return new string[] { messageContent };
        }
        else
        {
          var chars = messageContent.ToCharArray();

          int unitCharSize = 0;
          var list = new List<string>();
          int prevIndex = 0;
          for (int i = 0; i < chars.Length; i++)
          {
            unitCharSize++;
            if (
              (
                unitCharSize == unicodeSmsSizePerPart
              ) ||
              (
                unitCharSize > 0 && i == chars.Length - 1
              )
            )
            {
              // prevIndex marks where the current slice starts, so closing at index i takes i -
              // prevIndex + 1 characters.
              list.Add(messageContent.Substring(prevIndex, i - prevIndex + 1));
              prevIndex = i + 1;
              unitCharSize = 0;
            }
          }
          return list.ToArray();
        }
      }
    }
    #endregion  UnicodeSms...


    #region  TurkceSms...

    private const int turkceSmsSinglePartSize = 155;
    private const int turkceSmsSizePerPart = 149;

    /// <summary>
    /// Uses the same tables as GetSmsCharacterLength, except that turkishCharTable characters weigh
    /// 2 here.
    /// </summary>
    public static int GetTurkceSmsCharacterLength(char input)
    {
      if (gsmCharTable.IndexOf(input) > -1)
        return 1;
      else if (doubleCharTable.IndexOf(input) > -1)
        return 2;
      else if (turkishCharTable.IndexOf(input) > -1)
        return 2;
      else
        return 0;
    }

    public static int GetTurkceSmsMessageLength(string messageContent)
    {
      int l = 0;
      if (!string.IsNullOrEmpty(messageContent))
      {
        foreach (var _char in messageContent)
        {
          l += GetTurkceSmsCharacterLength(_char);
        }
      }

      return l;
    }

    public static string[] GetTurkceSmsMessageParts(string messageContent)
    {
      if (string.IsNullOrEmpty(messageContent))
      {
        return new string[] { };
      }
      else
      {
        var length = GetTurkceSmsMessageLength(messageContent);

        var chars = messageContent.ToCharArray();

        // Up to 155 units fit one part. Only zero-weight characters are dropped, and
        // turkishCharTable characters are kept as they are.
        if (length <= turkceSmsSinglePartSize)
        {
          var message = string.Empty;
          for (int i = 0; i < chars.Length; i++)
          {
            var _char = chars[i];
            int _charLength = GetTurkceSmsCharacterLength(_char);
            if (_charLength > 0)
            {
              message += _char.ToString();
            }
          }

          return new string[] { message };
        }
        else
        {
          int unitCharSize = 0;
          var list = new List<string>();
          var message = string.Empty;
          for (int i = 0; i < chars.Length; i++)
          {
            var _char = chars[i];
            int _charLength = GetTurkceSmsCharacterLength(_char);

            if (_charLength > 0)
            {
              message += _char.ToString();
              unitCharSize += _charLength;
            }

            // Same part-building rules as GetSmsMessageParts but with a limit of 149 units. A part
            // closes at exactly 149 or at the end of input, and a character that would pass 149 is
            // moved to the next part by i--.
            if (
              (
                unitCharSize == turkceSmsSizePerPart
              ) ||
              (
                unitCharSize > 0 && i == chars.Length - 1
              )
            )
            {
              if (unitCharSize > turkceSmsSizePerPart)
              {
                list.Add(message.Substring(0, message.Length - 1));
                list.Add(message.Substring(message.Length - 1));
              }
              else
              {
                list.Add(message);
                message = string.Empty;
                unitCharSize = 0;
              }
            }
            else if (unitCharSize > turkceSmsSizePerPart)
            {
              message = message.Substring(0, message.Length - 1);
              unitCharSize -= _charLength;
              list.Add(message);
              message = string.Empty;
              unitCharSize = 0;
              i--;
            }
          }
          return list.ToArray();
        }
      }
    }
    #endregion  TurkceSms...

    #region  VodafoneSms...

    /// <summary>
    /// Counts raw characters with no weighting or filtering; null input throws here.
    /// </summary>
    public static int GetVodafoneSmsMessageLength(string messageContent)
    {
      return messageContent.Length;
    }

    /// <summary>
    /// Ceiling of length / 160, with a minimum of 1 even for empty text; 321 characters give 2 plus
    /// 1 for the remainder, so 3.
    /// </summary>
    public static int GetVodafoneSmsMessagePartCount(string messageContent)
    {
      int l = GetVodafoneSmsMessageLength(messageContent);
      if (l <= smsSinglePartSize)
        return 1;
      else
      {
        int count = l / smsSinglePartSize;
        if (l % smsSinglePartSize > 0)
          count++;
        return count;
      }
    }

    public static string[] GetVodafoneSmsMessageParts(string messageContent)
    {
      if (string.IsNullOrEmpty(messageContent))
      {
        return new string[] { };
      }
      else
      {
        var length = GetVodafoneSmsMessageLength(messageContent);

        var chars = messageContent.ToCharArray();

        // Up to 160 characters are returned as is. Otherwise the array is sized by the same
        // ceiling and filled with 160-character chunks, so 321 characters give 160, 160 and 1.
        if (length <= smsSinglePartSize)
        {
          return new string[] { messageContent };
        }
        else
        {
          int unitCharSize = 0;
          var message = string.Empty;
          int partCount = length / smsSinglePartSize;
          if (length % smsSinglePartSize > 0)
          {
            partCount++;
          }

          var parts = new string[partCount];
          var partIndex = 0;
          for (int i = 0; i < chars.Length; i++)
          {
            var _char = chars[i];
            message += _char.ToString();
            unitCharSize++;

            if (
              (
                unitCharSize == smsSinglePartSize
              ) ||
              (
                unitCharSize > 0 && i == chars.Length - 1
              )
            )
            {
              parts[partIndex++] = message;
              message = string.Empty;
              unitCharSize = 0;
            }
          }

          return parts;
        }
      }
    }

    #endregion  VodafoneSms...
  }
}
