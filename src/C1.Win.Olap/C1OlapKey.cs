using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace C1.Olap
{
	/// <summary>
	/// Identifies a row or a column of the output view: the values of the first fields of the row or
	/// column list, and for a column the value field that it shows. A key with fewer values than there
	/// are fields is a subtotal, and one with none a grand total.
	/// </summary>
	public class C1OlapKey : IComparable<C1OlapKey>
	{
		readonly C1OlapFieldList _fields;
		readonly object[] _values;
		readonly C1OlapField _valueField;
		readonly int _valueIndex;

		/// <summary>
		/// A row key: the values of the first <paramref name="count"/> fields on an item.
		/// </summary>
		public C1OlapKey(C1OlapFieldList fields, int count, object item)
			: this(fields, count, null, -1, item)
		{
		}

		/// <summary>
		/// A column key: the values of the first <paramref name="count"/> fields on an item, and the
		/// value field at <paramref name="valueIndex"/>.
		/// </summary>
		public C1OlapKey(C1OlapFieldList fields, int count, C1OlapFieldList valueFields, int valueIndex, object item)
		{
			_fields = fields;
			_values = new object[count];
			for (int i = 0; i < count; i++)
			{
				_values[i] = fields[i].GetValue(item);
			}
			_valueField = valueFields == null ? null : valueFields[valueIndex];
			_valueIndex = valueIndex;
		}

		public object[] Values
		{
			get { return _values; }
		}

		public C1OlapField ValueField
		{
			get { return _valueField; }
		}

		/// <summary>
		/// Whether the item has the key's values.
		/// </summary>
		public bool MatchesItem(object item)
		{
			for (int i = 0; i < _values.Length; i++)
			{
				if (!object.Equals(_values[i], _fields[i].GetValue(item)))
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// The key's value of the field at <paramref name="index"/>, as text; empty past the key's
		/// values, as for the fields that a total row totals.
		/// </summary>
		public string GetFormattedValue(int index)
		{
			return index < _values.Length ? Convert.ToString(_values[index], CultureInfo.CurrentCulture) : string.Empty;
		}

		/// <summary>
		/// Keys sort by their values; a subtotal or grand total comes after the keys it totals, and
		/// value fields come in list order.
		/// </summary>
		public int CompareTo(C1OlapKey other)
		{
			var count = Math.Min(_values.Length, other._values.Length);
			for (int i = 0; i < count; i++)
			{
				var result = Comparer<object>.Default.Compare(_values[i], other._values[i]);
				if (result != 0)
				{
					return result;
				}
			}
			if (_values.Length != other._values.Length)
			{
				return other._values.Length - _values.Length;
			}
			return _valueIndex.CompareTo(other._valueIndex);
		}

		public override bool Equals(object obj)
		{
			var other = obj as C1OlapKey;
			return other != null && other._valueField == _valueField && other._values.SequenceEqual(_values);
		}

		public override int GetHashCode()
		{
			var hash = _valueIndex;
			foreach (var value in _values)
			{
				hash = hash * 31 + (value == null ? 0 : value.GetHashCode());
			}
			return hash;
		}

		/// <summary>
		/// The name of the key's column: its formatted values and its value field's name, separated
		/// by semicolons, such as "East;Amount"; a grand total shows the value field's name alone.
		/// </summary>
		public override string ToString()
		{
			var parts = _values.Select((v, i) => GetFormattedValue(i)).ToList();
			if (_valueField != null)
			{
				parts.Add(_valueField.Name);
			}
			return string.Join(";", parts);
		}
	}
}
