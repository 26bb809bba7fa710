using System.Collections;
using System.Collections.Generic;

namespace quatevio.Sdk.Log4Net.Utils
{
	/// <summary>
	/// A list whose changes and enumeration are guarded by one lock; enumeration walks a copy.
	/// </summary>
	public class ThreadSafeList<T> : IEnumerable<T>
	{
		private readonly List<T> _items = new List<T>();

		public void Add(T item)
		{
			lock (_items)
			{
				_items.Add(item);
			}
		}

		public bool Remove(T item)
		{
			lock (_items)
			{
				return _items.Remove(item);
			}
		}

		public IEnumerator<T> GetEnumerator()
		{
			lock (_items)
			{
				return new List<T>(_items).GetEnumerator();
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
