/*
 * File-system and stream helpers: a directory copy that can recurse, a read that fills an array
 * exactly, and a read that gathers a whole stream into a growing buffer.
 */
using System;
using System.IO;

namespace GARMENIA.CommonLibrary.Misc
{
  public static class IOUtils
  {
    public static void CopyDirectory(string sourceDirectory, string destinationDirectory, bool recursive)
    {
      CopyDirectory(new DirectoryInfo(sourceDirectory), new DirectoryInfo(destinationDirectory), recursive);
    }

    public static void CopyDirectory(DirectoryInfo sourceDirectory, DirectoryInfo destinationDirectory, bool recursive)
    {
      // The destination is created before the source is checked, so a missing source still leaves
      // the destination folder behind.
      if (!destinationDirectory.Exists)
      {
        destinationDirectory.Create();
      }

      if (!(sourceDirectory.Exists))
      {
        throw new IOException(string.Format("Source Directory '{0}' does not exist.", sourceDirectory.FullName));
      }

      var files = sourceDirectory.GetFiles();
      foreach (var file in files)
      {
        var destination = Path.Combine(destinationDirectory.FullName, file.Name);
        // Overwrite is false, so a file that already exists at the destination makes CopyTo throw
        // IOException.
        file.CopyTo(destination, false);
      }

      if (recursive)
      {
        var directories = sourceDirectory.GetDirectories();
        foreach (var directory in directories)
        {
          var destination = Path.Combine(destinationDirectory.FullName, directory.Name);
          CopyDirectory(directory.FullName, destination, true);
        }
      }
    }

    public static void ReadWholeArray(Stream stream, byte[] data)
    {
      int offset = 0;
      int read = data.Length;

      while (read > 0)
      {
        // Read may return fewer bytes than asked, so the loop repeats; a 10-byte array filled by
        // reads of 4 and 6 ends with offset 10.
        int inBuffer = stream.Read(data, offset, read);

        if (inBuffer <= 0)
          throw new EndOfStreamException(string.Format("End of stream reached with {0} bytes left to read", read));
        read -= inBuffer;
        offset += inBuffer;
      }
    }

    public static byte[] ReadFully(Stream stream, int initialLength)
    {
      if (initialLength < 1)
      {
        initialLength = 32768;
      }

      byte[] buffer = new byte[initialLength];
      int read = 0;

      int chunk;
      while ((chunk = stream.Read(buffer, read, buffer.Length - read)) > 0)
      {
        read += chunk;

        // A full buffer may mean the stream has ended, so one byte is probed. With initialLength 4
        // and a 4-byte stream, ReadByte returns -1 and the buffer is returned as is. With a 5-byte
        // stream, the fifth byte goes into a new 8-byte buffer and the result is trimmed to 5.
        if (read == buffer.Length)
        {
          int nextByte = stream.ReadByte();


          if (nextByte == -1)
          {
            return buffer;
          }

          byte[] newBuffer = new byte[buffer.Length * 2];
          Array.Copy(buffer, newBuffer, buffer.Length);
          newBuffer[read] = (byte)nextByte;
          buffer = newBuffer;
          read++;
        }
      }
      
      byte[] ret = new byte[read];
      Array.Copy(buffer, ret, read);
      return ret;
    }
  }
}
