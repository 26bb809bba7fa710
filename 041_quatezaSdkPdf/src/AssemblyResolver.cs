/*
 * Resolves assemblies requested by this library, trying an embedded copy first and then loading by
 * name. It is hooked into AppDomain.AssemblyResolve by Register. OnResolve ignores requests from
 * other assemblies and nested requests on the same thread. ResolveAndCache builds the
 * name-to-locator table once, looks up the simple name and asks the matching locator to load it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class AssemblyResolver
{
  private static readonly Assembly PdfAssembly;
  private static volatile IReadOnlyDictionary<string, AssemblyResolver.AssemblyLocator> ResourceAssembly;
  /// <summary>
  /// Per-thread guard: while a load runs on this thread, any nested resolve request returns null
  /// instead of recursing into the loader.
  /// </summary>
  [ThreadStatic]
  private static bool IsResolving;

  static AssemblyResolver()
  {
    AssemblyResolver.PdfAssembly = typeof (AssemblyResolver).Assembly;
  }

  internal static void Register()
  {
    AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(AssemblyResolver.OnResolve);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static Assembly OnResolve(object _, ResolveEventArgs e)
  {
    if (e.RequestingAssembly != AssemblyResolver.PdfAssembly)
      return null;
    return AssemblyResolver.IsResolving ? null : AssemblyResolver.ResolveAndCache(new AssemblyName(e.Name).Name);
  }

  [MethodImpl(MethodImplOptions.NoInlining)]
  private static Assembly ResolveAndCache(string simpleName)
  {
    Assembly assembly;
    try
    {
      AssemblyResolver.IsResolving = true;
      AssemblyResolver.EnsureInit();
      AssemblyResolver.AssemblyLocator assemblyLoader;
      assembly = AssemblyResolver.ResourceAssembly.TryGetValue(simpleName, out assemblyLoader) ? assemblyLoader.Load() : null;
    }
    finally
    {
      // Reset in finally, so an exception during loading cannot leave this thread unable to
      // resolve later.
      AssemblyResolver.IsResolving = false;
    }
    return assembly;
  }

  private static void EnsureInit()
  {
    // The first check runs without the lock. The second check inside the lock stops two threads
    // from both building the table. The volatile field is assigned only once the map is complete.
    if (AssemblyResolver.ResourceAssembly != null)
      return;
    lock (AssemblyResolver.PdfAssembly)
    {
      if (AssemblyResolver.ResourceAssembly != null)
        return;
      string str = "PDFNet|PDFTron.NET.dll:System.Drawing|System.Drawing.Common.dll";
      string[] strArray1 = str.Split(':');
      Dictionary<string, AssemblyResolver.AssemblyLocator> dictionary = new Dictionary<string, AssemblyResolver.AssemblyLocator>(strArray1.Length, StringComparer.Ordinal);
      foreach (string str1 in strArray1)
      {
        // Within each ':'-separated entry, the first '|' segment names the locator and each later
        // segment becomes a key for it. "System.Drawing|System.Drawing.Common.dll" gives one
        // locator built with "System.Drawing", stored under the key "System.Drawing.Common.dll". A
        // repeated key makes Add throw.
        string[] strArray2 = str1.Split('|');
        AssemblyResolver.AssemblyLocator dynamicAssemblyLoader = new AssemblyResolver.AssemblyLocator(strArray2[0]);
        for (int index = 1; index != strArray2.Length; ++index)
        {
          string key = strArray2[index];
          dictionary.Add(key, dynamicAssemblyLoader);
        }
      }
      AssemblyResolver.ResourceAssembly = dictionary;
    }
  }

  private sealed partial class AssemblyLocator
  {
    private readonly string FullName;
    private volatile Assembly Result;

    internal AssemblyLocator(string fullName)
    {
      this.FullName = fullName;
    }

    private static Assembly LoadAssembly(string name)
    {
      // Assembly.Load by name runs only when the embedded loader returns null.
      Assembly assembly = EmbeddedAssemblyLoader.LoadAssembly(name);
      if (assembly == null)
        assembly = Assembly.Load(name);
      return assembly;
    }
  }
}
