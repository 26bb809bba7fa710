/*
 * Answers AppDomain resource-resolve requests from this assembly by mapping the resource name to
 * an assembly loaded on first use. RegisterResourceResolver hooks the event. The map is built once
 * under a lock from a string given by StringResourceCache, and a per-thread flag stops a lookup
 * from re-entering itself.
 */
#pragma warning disable 1591

using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

internal static partial class ResourceResolver
{
	static readonly Assembly ownAssembly;

	static ResourceResolver()
	{
		ownAssembly = typeof(ResourceResolver).Assembly;
	}

	internal static void RegisterResourceResolver()
	{
		AppDomain.CurrentDomain.ResourceResolve += OnResourceResolve;
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	private static Assembly OnResourceResolve(object sender, ResolveEventArgs e)
	{
		if (e.RequestingAssembly != ownAssembly) return null;
		// Building the map reads a manifest resource, which can raise this event again on this
		// thread.
		if (resolving) return null;
		return Resolve(e.Name);
	}

	[MethodImpl (MethodImplOptions.NoInlining)]
	private static Assembly Resolve(string s)
	{
		try
		{
			resolving = true;
			EnsureMap();
			if (!map.TryGetValue(s, out var p))
				return null;
			return p.sd();
		}
		finally
		{
			resolving = false;
		}
	}

	private static void EnsureMap()
	{
		if (map == null)
		{
			lock (ownAssembly)
			{
				if (map == null)
				{
					string n = StringResourceCache.GetCachedString(-1440471166);

					// Entries split on ':' and fields on '|': the first field names the assembly
					// and later fields are resource names, so "A|x|y" maps x and y to one
					// LazyAssembly.
					var entries = n.Split(':');
					var d = new Dictionary<string, LazyAssembly>(2, StringComparer.Ordinal);
					for (int k = 0; k != entries.Length; k++)
					{
						var entry = entries[k];
						var parts = entry.Split('|');
						var lazy = new LazyAssembly(parts[0]);
						for (int j = 1; j != parts.Length; j++)
						{
							string s = parts[j];
							d.Add(s, lazy);
						}
					}
					map = d;
				}
			}
		}
	}

	private static volatile Dictionary<string, LazyAssembly> map;

	[ThreadStatic]
	private static bool resolving;

	private sealed partial class LazyAssembly
	{
		internal LazyAssembly(string name)
		{
			this.name = name;
		}

		private static Assembly LoadAssembly(string s)
		{
			Assembly a;
			{
				if ((a = ax.no(s)) != null) return a;
				return System.Reflection.Assembly.Load(s);
			}
		}

		private readonly string name;

		private volatile Assembly loaded;
	}
}
