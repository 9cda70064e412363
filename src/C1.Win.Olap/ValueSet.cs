using System.Collections;
using System.Collections.Generic;

namespace C1.Olap
{
	/// <summary>
	/// A list that keeps each value once, in the order the values were first added until it is sorted.
	/// </summary>
	public class ValueSet<T> : IEnumerable<T>
	{
		readonly List<T> _list = new List<T>();
		readonly HashSet<T> _set = new HashSet<T>();

		public void Add(T value)
		{
			if (_set.Add(value))
			{
				_list.Add(value);
			}
		}

		public void Clear()
		{
			_list.Clear();
			_set.Clear();
		}

		public void Sort()
		{
			_list.Sort();
		}

		public IEnumerator<T> GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
