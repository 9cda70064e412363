using System;
using System.Globalization;

namespace C1.Olap
{
	/// <summary>
	/// The values of one cell of the output view, kept so that any of their aggregates can be read.
	/// </summary>
	public class C1OlapTally
	{
		int _count;     // values added
		int _numbers;   // numeric values added
		double _sum;    // of the numeric values, each times its weight
		double _weights;
		double _min;
		double _max;

		/// <summary>
		/// Adds a value with its weight. A null value counts nothing; a value that is not a number
		/// counts only in <see cref="Subtotal.Count"/>.
		/// </summary>
		public void AddValue(object value, double weight)
		{
			if (value == null)
			{
				return;
			}
			_count++;
			if (!IsNumber(value))
			{
				return;
			}
			var number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
			_min = _numbers == 0 ? number : Math.Min(_min, number);
			_max = _numbers == 0 ? number : Math.Max(_max, number);
			_numbers++;
			_sum += number * weight;
			_weights += weight;
		}

		public void AddTally(C1OlapTally tally)
		{
			if (tally._numbers > 0)
			{
				_min = _numbers == 0 ? tally._min : Math.Min(_min, tally._min);
				_max = _numbers == 0 ? tally._max : Math.Max(_max, tally._max);
			}
			_count += tally._count;
			_numbers += tally._numbers;
			_sum += tally._sum;
			_weights += tally._weights;
		}

		/// <summary>
		/// The aggregate of the values; 0 when there is none to aggregate.
		/// </summary>
		public double GetAggregate(Subtotal subtotal)
		{
			switch (subtotal)
			{
				case Subtotal.Count:
					return _count;
				case Subtotal.Average:
					return _weights == 0 ? 0 : _sum / _weights;
				case Subtotal.Maximum:
					return _numbers == 0 ? 0 : _max;
				case Subtotal.Minimum:
					return _numbers == 0 ? 0 : _min;
				default:
					return _sum;
			}
		}

		static bool IsNumber(object value)
		{
			switch (Type.GetTypeCode(value.GetType()))
			{
				case TypeCode.SByte:
				case TypeCode.Byte:
				case TypeCode.Int16:
				case TypeCode.UInt16:
				case TypeCode.Int32:
				case TypeCode.UInt32:
				case TypeCode.Int64:
				case TypeCode.UInt64:
				case TypeCode.Single:
				case TypeCode.Double:
				case TypeCode.Decimal:
					return true;
				default:
					return false;
			}
		}
	}
}
