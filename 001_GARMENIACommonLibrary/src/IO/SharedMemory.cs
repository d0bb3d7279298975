/*
 * Wraps a named memory-mapped region sized to hold one value of struct type T, which processes
 * opening the same name can share. Open must succeed before Data is used, since Open creates the
 * view and the mutex. Data then reads or writes the whole value at offset zero while holding the
 * mutex. Close flushes the view and disposes everything.
 */
using System.IO.MemoryMappedFiles;
using System.Threading;

namespace GARMENIA.CommonLibrary.IO
{
  public class SharedMemory<T> : System.IDisposable where T : struct
  {
    bool disposed = false;
    private string name;
    private Mutex mutexLock;
    private MemoryMappedFile memoryMappedFile;
    private MemoryMappedViewAccessor memoryMappedViewAccessor;

    public SharedMemory(string name)
    {
      this.name = name;
    }

    ~SharedMemory()
    {
      Dispose(false);
    }

    public T Data
    {
      get
      {
        T value;
        mutexLock.WaitOne();
        memoryMappedViewAccessor.Read<T>(0, out value);
        mutexLock.ReleaseMutex();
        return value;
      }

      set
      {
        mutexLock.WaitOne();
        memoryMappedViewAccessor.Write<T>(0, ref value);
        mutexLock.ReleaseMutex();
      }
    }

    public bool Open()
    {
      int size = GARMENIA.CommonLibrary.Misc.VarUtils.GetSize<T>();

      /*
       * CREATE NAMED SHARED MEMORY
       */
      try
      {
        memoryMappedFile = MemoryMappedFile.CreateOrOpen(this.name, size);
        memoryMappedViewAccessor = memoryMappedFile.CreateViewAccessor(0, size, MemoryMappedFileAccess.ReadWrite);

        // The mutex name is fixed, so every instance in every process shares one lock, whatever
        // region name it uses.
        mutexLock = new Mutex(false, "SM_LOCK");
      }
      catch
      {
        // On failure, whatever was created so far is released and the object is marked disposed.
        Dispose();

        return false;
      }

      return true;
    }

    public void Close()
    {
      memoryMappedViewAccessor.Flush();
      Dispose();
    }

    public void Dispose()
    {
      Dispose(true);

      System.GC.SuppressFinalize(this);
    }

    /// <summary>
    /// The finalizer calls this with false, which only sets the flag; the handles are released only
    /// by an explicit Dispose or Close.
    /// </summary>
    private void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          //free managed objects...

          if (memoryMappedViewAccessor != null)
          {
            memoryMappedViewAccessor.Dispose();
            memoryMappedViewAccessor = null;
          }

          if (memoryMappedFile != null)
          {
            memoryMappedFile.Dispose();
            memoryMappedFile = null;
          }

          if (mutexLock != null)
          {
            mutexLock.Dispose();
            mutexLock = null;
          }
        }

        disposed = true;
      }
    }
  }
}
