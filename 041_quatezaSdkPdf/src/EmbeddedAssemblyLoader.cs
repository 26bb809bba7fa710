/*
 * Loads assemblies stored as manifest resources of this assembly, either through the
 * AppDomain.AssemblyResolve handler added by RegisterResolver or directly through LoadAssembly.
 * ResolveAssembly2 picks a manifest entry by parsed name, or by the Base64 of the name without its
 * version. ReadResourceBytes then decrypts and inflates the resource as the entry's flags say, and
 * the bytes are loaded in memory or from a file extracted under the temp folder. Results are
 * cached per resource key, and a lock file serializes extraction between processes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

internal static class EmbeddedAssemblyLoader
{
  #region Move file

  /// <summary>
  /// Called with flag 4 and a null target, which Win32 treats as a request to delete the path when
  /// the system restarts; callers ignore the return value.
  /// </summary>
  [DllImport("kernel32.dll", EntryPoint = "MoveFileEx")]
  private static extern bool MoveFileEx(string lpExistingFileName, string
    lpNewFileName, int dwFlags);

  #endregion

  #region Check if caller (possibly external) matches allowed callers

  /// <summary>
  /// NoInlining here and on the helper keeps the stack depth that CheckAllowedIsCaller2 counts on
  /// fixed.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static bool CheckAllowedIsCaller()
  {
    if(CheckAllowedIsCaller2() == false) return false;
    return true;
  }

  /// <summary>
  /// This method is in a separate function from CheckAllowedIsCaller so that it does not get optimized away as a tail call.
  /// </summary>
  [MethodImpl(MethodImplOptions.NoInlining)]
  private static bool CheckAllowedIsCaller2()
  {
    var sf = new StackTrace();
    // Frame 0 is CheckAllowedIsCaller2, 1 is CheckAllowedIsCaller and 2 is the enumerator's
    // MoveNext, so frame 3 is the code driving the enumeration, such as the foreach in
    // ResolveAssembly2.
    var f = sf.GetFrame(3);
    var method = f==null ? null : f.GetMethod();
    var type = method==null ? null : method.DeclaringType;
    if(type==typeof(RuntimeMethodHandle)) return false; // we can't tell the caller
    if(type==null) return false;
    if(type.Assembly!=typeof(EmbeddedAssemblyLoader).Assembly) return false; // caller is not defined in this assembly
    return true;
  }

  #endregion

  #region Resolve assemblies
  internal static void RegisterResolver()
  {
    AppDomain.CurrentDomain.AssemblyResolve += AssemblyResolve;
  }

  /// <summary>
  /// Resolves the specified assembly.
  /// </summary>
  /// <param name="fullName">The full assembly name.</param>
  internal static Assembly LoadAssembly(string fullName)
  {
    var assembly = ResolveAssembly2(fullName);
    return assembly;
  }

  private static Assembly AssemblyResolve(object sender, ResolveEventArgs args)
  {
    var assembly = ResolveAssembly2(args.Name);
    return assembly;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static Assembly ResolveAssembly2(string fullName)
  {
    EmbeddedResources.ManifestEntry match = null;
    // The request is upper-cased before parsing and manifest names are not, so name, culture and
    // token compare equal only when the manifest holds them in upper case, apart from neutral
    // culture and null token, which both sides store as null.
    var requested = new AssemblyNameInfo(fullName.ToUpperInvariant());
    bool versionMismatch = false;
    // A request naming PublicKeyToken=null skips the prefixed entries and goes straight to the
    // Base64 lookup; one with no token or a real token searches them.
    if(!requested.HasPublicKeyToken || requested.PublicKeyToken != null)
    {
      foreach(var entry in EmbeddedResources.EnumerateManifest(null))
      {
        if(!entry.GetName().StartsWith("__AssemblyResolver_", StringComparison.Ordinal)) continue;
        var full = new AssemblyNameInfo(entry.GetName().Substring("__AssemblyResolver_".Length));
        if(full.Name != requested.Name) continue;
        if(full.Culture != requested.Culture) continue;
        if(requested.HasPublicKeyToken && full.PublicKeyToken != requested.PublicKeyToken) continue;
        // A name that differs only in version is remembered and blocks the fallback lookup below,
        // so the request then resolves to null.
        if(requested.HasVersion && full.Version != requested.Version)
        {
          versionMismatch = true;
          continue;
        }

        match = entry;
        break;
      }
    }
    if(match == null && versionMismatch == false)
    {
      string external = requested.ToFullName(false);
      string externalNorm = Convert.ToBase64String(Encoding.UTF8.GetBytes(external));
      foreach(var entry in EmbeddedResources.EnumerateManifest(externalNorm))
      {
        match = entry;
        break;
      }
    }
    if(match == null) return null;

    Assembly assemblyObj;

    // The lock makes a concurrent resolve of the same resource wait and then reuse the cached
    // result instead of loading it again.
    lock(AssemblyCache.Entries)
    {
      if(AssemblyCache.Entries.TryGetValue(match.ResourceKey, out assemblyObj)==false)
      {
        byte[] assemblyBytes = EmbeddedResources.ReadResourceBytes(match);
        if(assemblyBytes==null) return null;

        bool loadFromFile = match.LoadFromFile;
        // A FileLoadException or BadImageFormatException switches to loading from an extracted
        // file; any other exception propagates to the caller.
        if(loadFromFile==false)
        {
          try{ assemblyObj = Assembly.Load(assemblyBytes); }
          catch(FileLoadException) { loadFromFile = true; }
          catch(BadImageFormatException) { loadFromFile = true; }
        }
        if(loadFromFile)
        {
          try
          {
            string file = EmbeddedResources.ExtractToTempFile(match, true, assemblyBytes);
            assemblyObj = Assembly.LoadFrom(file);
          }
          catch
          {
          }
        }

        // A null result from a failed load is cached too, so later requests for this key return
        // null without another attempt.
        AssemblyCache.Entries.Add(match.ResourceKey, assemblyObj);
      }
    }

    return assemblyObj;
  }

  /// <summary>
  /// Bits 0-7 come from byte 0, 8-15 from byte 2, 16-23 from byte 3 and 24-31 from byte 1.
  /// </summary>
  private static int ReadMagic(byte[] data, int offset)
  {
    return data[offset] | data[offset + 1] << 24 | data[offset + 2] << 8 | data[offset + 3] << 16;
  }

  /// <summary>
  /// Bits 0-7 come from byte 1, 8-15 from byte 3, 16-23 from byte 0 and 24-31 from byte 2; bytes 00
  /// 10 00 00 give 16.
  /// </summary>
  private static int ReadLength(byte[] data, int offset)
  {
    return data[offset] << 16 | data[offset + 1] | data[offset + 2] << 24 | data[offset + 3] << 8;
  }

  /// <summary>
  /// Expects an 8-byte header, a 4-byte magic value checked against a constant and the 4-byte
  /// decompressed length, followed by raw deflate data; throws if the magic differs or fewer bytes
  /// than the stated length come out.
  /// </summary>
  private static byte[] InflateAssembly(byte[] data)
  {
    int magic = ReadMagic(data, 0);
    if(magic != -1686991929)
      throw new Exception();
    int length = ReadLength(data, 4);
    Stream stream = new MemoryStream(data, false);
    stream.Position = 8L;
    stream = new DeflateStream(stream, CompressionMode.Decompress);
    var reader = new BinaryReader(stream);
    data = reader.ReadBytes(length);
    reader.Close();
    if(data.Length != length)
      throw new Exception();
    return data;
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static byte[] DecryptAssembly(byte[] data)
  {
    // The key is stored Base64-encoded in the resource strings and handed to KeySchedule.de before
    // it seeds the RC4 cipher.
    string keyText = ResourceStrings.GetString(-469342686);
    byte[] key = Convert.FromBase64String(keyText);
    KeySchedule.de(key);
    var cipher = new Rc4Cipher(key);
    int length = data.Length;
    byte counter = 0;
    byte keyByte = 121;
    byte[] mask = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    // Works in place on the caller's array. A keystream byte is drawn at position 0 and each time
    // the counter wraps from 31 to 0, so one byte covers each run of 32 data bytes (0-31, 32-63,
    // ...), mixed with mask entries chosen by position and counter.
    for(int i = 0; i != length; i++)
    {
      if(counter == 0)
        keyByte = cipher.NextByte();
      counter++;
      if(counter == 32)
        counter = 0;
      data[i] ^= (byte)(keyByte ^ mask[i >> 2 & 3] ^ mask[counter & 3]);
    }
    return data;
  }

  /// <summary>
  /// Standard RC4: the constructor runs the key schedule over a 256-byte permutation and NextByte
  /// yields one keystream byte per call; an empty key makes the modulo throw DivideByZeroException.
  /// </summary>
  private sealed class Rc4Cipher
  {
    private int i;
    private int j;
    private byte[] state = new byte[256];

    public Rc4Cipher(byte[] key)
    {
      int keyLength = key.Length;
      i = 0;
      while(i < 256)
      {
        state[i] = (byte)i;
        i++;
      }
      i = j = 0;
      while(i < 256)
      {
        j = (j + key[i % keyLength] + state[i]) & 255;
        Swap(i, j);
        i++;
      }
    }

    private void Swap(int a, int b)
    {
      byte tmp = state[a];
      state[a] = state[b];
      state[b] = tmp;
    }

    public byte NextByte()
    {
      i = (i + 1) & 255;
      j = (j + state[i]) & 255;
      Swap(i, j);
      return state[(byte)(state[i] + state[j])];
    }
  }

  private static class AssemblyCache
  {
    internal static readonly Dictionary<string,Assembly> Entries = new Dictionary<string,Assembly>(StringComparer.Ordinal);
  }

  /// <summary>
  /// The recognised keys match in any case, any other part becomes Name with the last one winning,
  /// neutral culture and null token are stored as null while still marked present, and a malformed
  /// version throws from the Version constructor.
  /// </summary>
  private struct AssemblyNameInfo
  {
    public Version Version;
    public bool HasVersion;
    public string Name;
    public string Culture;
    public bool CultureSpecified;
    public string PublicKeyToken;
    public bool HasPublicKeyToken;

    public AssemblyNameInfo(string fullName)
    {
      this = new AssemblyNameInfo();
      Version = new Version();
      Name = string.Empty;
      var comps = fullName.Split(',');
      foreach(string comp in comps)
      {
        string t = comp.Trim();
        if(t.StartsWith("VERSION=", StringComparison.OrdinalIgnoreCase))
        {
          Version = new Version(t.Substring("VERSION=".Length));
          HasVersion = true;
        }
        else if(t.StartsWith("CULTURE=", StringComparison.OrdinalIgnoreCase))
        {
          Culture = t.Substring("CULTURE=".Length);
          if(Culture.Equals("NEUTRAL", StringComparison.OrdinalIgnoreCase))
            Culture = null;
          CultureSpecified = true;
        }
        else if(t.StartsWith("PUBLICKEYTOKEN=", StringComparison.OrdinalIgnoreCase))
        {
          PublicKeyToken = t.Substring("PUBLICKEYTOKEN=".Length);
          if(PublicKeyToken.Equals("NULL", StringComparison.OrdinalIgnoreCase))
            PublicKeyToken = null;
          HasPublicKeyToken = true;
        }
        else
        {
          Name = t;
        }
      }
    }

    public string ToFullName(bool includeVersion)
    {
      var builder = new StringBuilder();
      builder.Append(Name);
      if(includeVersion) builder.Append(",VERSION=").Append(Version);
      builder.Append(",CULTURE=").Append(Culture??"neutral");
      builder.Append(",PUBLICKEYTOKEN=").Append(PublicKeyToken??"null");
      return builder.ToString();
    }
  }

  private static class EmbeddedResources
  {
    [MethodImpl(MethodImplOptions.NoInlining)]
    internal static IEnumerable<ManifestEntry> EnumerateManifest(string filter)
    {
      // A null filter yields every entry but only to callers in this assembly; a non-null filter
      // yields only entries whose encoded name equals it.
      var enumerator = new ManifestEntryEnumerator(-2);
      enumerator.Filter = filter;
      return enumerator;
    }

    internal static byte[] ReadResourceBytes(ManifestEntry entry)
    {
      Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(entry.ResourceKey);
      if(stream==null) return null;
      int length = (int)stream.Length;
      byte[] data = new byte[length];
      stream.Read(data, 0, length);
      stream.Dispose();
      // Decryption runs before inflation, so an entry flagged for both must hold compressed data
      // that was then encrypted.
      if(entry.IsEncrypted)
        data = EmbeddedAssemblyLoader.DecryptAssembly(data);
      if(entry.IsDeflated)
        data = EmbeddedAssemblyLoader.InflateAssembly(data);
      return data;
    }

    internal static string ExtractToTempFile(ManifestEntry entry, bool attempt, byte[] data)
    {
      // If the temp folder cannot be created, a folder under LocalApplicationData is used instead,
      // and a failure there propagates.
      string folderName = entry.UseKeyAsDirectory ? entry.ResourceKey : entry.DirectoryName;
      string folder = Path.Combine(Path.GetTempPath(), folderName);
      try
      {
        Directory.CreateDirectory(folder);
      }
      catch
      {
        folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        folder = Path.Combine(folder, ResourceStrings.GetString(-469342209));
        folder = Path.Combine(folder, folderName);
        Directory.CreateDirectory(folder);
      }

      string destFile = Path.Combine(folder, entry.GetFileName());
      // An existing target file is reused as it is, and the resource is read only when no bytes
      // were passed in.
      var fileLock = new FileLock(destFile + ResourceStrings.GetString(-469342710));
      fileLock.Acquire();
      try
      {
        if(!File.Exists(destFile))
        {
          if(data == null) data = ReadResourceBytes(entry);
          File.WriteAllBytes(destFile,data);
          // Exceptions from the native call, such as on a platform without kernel32, are
          // swallowed.
          if(attempt)
          {
            try
            {
              EmbeddedAssemblyLoader.MoveFileEx(destFile, null, 4);
              EmbeddedAssemblyLoader.MoveFileEx(folder, null, 4);
            }
            catch
            {
            }
          }
        }
      }
      finally
      {
        fileLock.Release();
      }
      return destFile;
    }

    /// <summary>
    /// Deletes the file, then its folder, which fails unless empty; failures are swallowed, and
    /// with attempt set whatever remains is scheduled for deletion at restart.
    /// </summary>
    internal static void DeleteFiles(string file, bool attempt)
    {
      bool fileRemoved = false;
      try
      {
        File.Delete(file);
        fileRemoved = true;
      }
      catch
      {
      }
      var folder = Path.GetDirectoryName(file);
      bool folderRemoved = false;
      try
      {
        Directory.Delete(folder);
        folderRemoved = true;
      }
      catch
      {
      }
      if(attempt)
      {
        if(fileRemoved==false)
        {
          try
          {
            EmbeddedAssemblyLoader.MoveFileEx(file, null, 4);
          }
          catch
          {
          }
        }
        if(folderRemoved==false)
        {
          try
          {
            EmbeddedAssemblyLoader.MoveFileEx(folder, null, 4);
          }
          catch
          {
          }
        }
      }
    }


    /// <summary>
    /// Holds an exclusive handle on a lock file that is deleted on close; being a struct, Acquire
    /// and Release must run on the same variable, since a copy carries its own handle.
    /// </summary>
    internal struct FileLock
    {
      private readonly string fullPath;
      private System.IO.FileStream lockFile;

      public FileLock(string fullPath)
      {
        this = default(EmbeddedAssemblyLoader.EmbeddedResources.FileLock);
        this.fullPath = fullPath;
      }

      public bool TryAcquire()
      {
        try
        {
          if(this.lockFile!=null) return false;
          // FileShare.None makes this open fail while any other handle, in this or another
          // process, holds the file, and that failure becomes false.
          this.lockFile = new FileStream(this.fullPath, FileMode.OpenOrCreate, FileAccess.Write, System.IO.FileShare.None, 128, FileOptions.DeleteOnClose);
        }
        catch
        {
          return false;
        }
        return true;
      }

      /// <summary>
      /// Sleeps 25, 50, 100, 200, then 250 ms between retries, and throws TimeoutException once
      /// more than 300 seconds have passed since the first failure.
      /// </summary>
      public void Acquire()
      {
        Stopwatch watch = null;
        int sleep = 25;
        int maxSleep = 250;
        while(true)
        {
          if(TryAcquire())
          {
            break;
          }
          if(watch==null) watch = Stopwatch.StartNew();
          else
          {
            if(watch.Elapsed.TotalSeconds>300)
              throw new TimeoutException(String.Format("Timeout trying to acquire lock on {0}", fullPath));
            if(sleep<maxSleep) sleep = Math.Min(sleep*2, maxSleep);
          }
          Thread.Sleep(sleep);
        }
      }

      public void Release()
      {
        if(this.lockFile!=null)
        {
          this.lockFile.Dispose();
          this.lockFile = null;
        }
      }
    }

    /// <summary>
    /// The list holds a directory name, then four-field records from index 1, of which three are
    /// used: a Base64 name, optional flags and '|' before the resource key, and a Base64 file name.
    /// </summary>
    internal sealed class ManifestEntryEnumerator : IEnumerable<ManifestEntry>, IEnumerable, IEnumerator<ManifestEntry>, IDisposable, IEnumerator
    {
      private int state;

      private ManifestEntry current;

      private int initialThreadId;

      private string filter;

      public string Filter;

      private string[] entries;

      private string directoryName;

      private int i;

      [DebuggerHidden]
      public ManifestEntryEnumerator(int state)
      {
        this.state = state;
        this.initialThreadId = Thread.CurrentThread.ManagedThreadId;
      }

      [DebuggerHidden]
      void IDisposable.Dispose()
      {
      }

      bool IEnumerator.MoveNext()
      {
        switch(this.state)
        {
          case 0:
          {
            this.state = -1;

            string list = "PdfNet,xyz";

            this.entries = list.Split(',');


            // Unfiltered enumeration is refused unless the code driving it is in this assembly;
            // the filtered Base64 lookup skips the check.
            if(this.filter==null && EmbeddedAssemblyLoader.CheckAllowedIsCaller()==false)
            {
              return false;
            }

            this.directoryName = this.entries[0];
            this.i = 1;

            break;
          }
          case 1:
          {
            this.state = -1;
            this.i += 4;
            break;
          }
          default:
          return false;
        }
        while(this.i < this.entries.Length)
        {
          string encodedName = this.entries[this.i];
          if(this.filter!=null && encodedName.Equals(this.filter, StringComparison.Ordinal)==false)
          {
            this.i += 4;
            continue;
          }

          ManifestEntry entry = new ManifestEntry();
          entry.DirectoryName = this.directoryName;
          entry.encodedName = encodedName;

          string encodedDetails = this.entries[this.i + 1];
          int index = encodedDetails.IndexOf('|');
          if(index >= 0)
          {
            var flagString = encodedDetails.Substring(0, index);
            encodedDetails = encodedDetails.Substring(index + 1);
            // Each flag is one letter anywhere before the '|': a encrypted, b deflated, c load
            // from file, f use key as directory; ab|key marks resource key as encrypted and
            // deflated.
            entry.IsEncrypted = flagString.IndexOf('a') != -1;
            entry.IsDeflated = flagString.IndexOf('b') != -1;
            entry.LoadFromFile = flagString.IndexOf('c') != -1;
            entry.UseKeyAsDirectory = flagString.IndexOf('f') != -1;
          }
          entry.ResourceKey = encodedDetails;

          entry.encodedFileName = this.entries[this.i + 2];
          this.current = entry;
          this.state = 1;
          return true;
        }
        return false;
      }

      ManifestEntry IEnumerator<ManifestEntry>.Current
      {
        [DebuggerHidden]
        get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      void IEnumerator.Reset()
      {
        throw new NotSupportedException();
      }

      object IEnumerator.Current
      {
        [DebuggerHidden]
        get
        {
          return this.current;
        }
      }

      [DebuggerHidden]
      IEnumerator<ManifestEntry> IEnumerable<ManifestEntry>.GetEnumerator()
      {
        ManifestEntryEnumerator enumerator;
        // The first GetEnumerator on the creating thread reuses this object; any other call gets a
        // fresh enumerator at state 0, so enumerations never share position.
        if(this.state==-2 && this.initialThreadId==Thread.CurrentThread.ManagedThreadId)
        {
          this.state = 0;
          enumerator = this;
        }
        else
        {
          enumerator = new ManifestEntryEnumerator(0);
        }
        enumerator.filter = this.Filter;
        return enumerator;
      }

      [DebuggerHidden]
      IEnumerator IEnumerable.GetEnumerator()
      {
        return ((IEnumerable<ManifestEntry>)this).GetEnumerator();
      }
    }

    internal sealed class ManifestEntry
    {
      public string encodedName;

      private string name;

      public string DirectoryName;

      public string ResourceKey;

      public bool IsEncrypted;

      public bool IsDeflated;

      public bool LoadFromFile;

      public bool IsUnused1;

      public bool IsUnused2;

      public bool UseKeyAsDirectory;

      public string encodedFileName;

      private string fileName;

      public string GetName()
      {
        // Decodes the Base64 UTF-8 value on first use and caches it; a malformed value throws
        // FormatException.
        if(this.name==null)
        {
          byte[] bytes = Convert.FromBase64String(this.encodedName);
          this.name = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        return this.name;
      }

      public string GetFileName()
      {
        if(this.fileName==null)
        {
          byte[] bytes = Convert.FromBase64String(this.encodedFileName);
          this.fileName = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
        }
        return this.fileName;
      }
    }
  }

  #endregion
}
