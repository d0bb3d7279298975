/*
 * Random numbers and upper-case strings drawn from a shared Random, which callers may replace
 * through RandomObject.
 */
using System;
using System.Text;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class RandomUtils
  {
    static RandomUtils()
    {
      RandomObject = new Random();
    }

    public static Random RandomObject { get; set; }

    public static int RandomNumber(int min, int max)
    {
      return RandomNumber(RandomObject, min, max);
    }

    public static int RandomNumber(Random random, int min, int max)
    {
      // Locks on the instance because Random is not thread-safe; min is inclusive and max
      // exclusive.
      lock (random)
        return random.Next(min, max);
    }

    public static string RandomString(int size)
    {
      return RandomString(RandomObject, size);
    }

    public static string RandomString(Random random, int size)
    {
      StringBuilder builder = new StringBuilder();
      lock (random)
        for (int i = 0; i < size; i++)
        {
          // NextDouble is in [0, 1), so 26 * it + 65 floors to 65..90, the letters A to Z.
          char ch = Convert.ToChar(Convert.ToInt32(Math.Floor(26 * random.NextDouble() + 65)));
          builder.Append(ch);
        }
      return builder.ToString();
    }
  }
}
