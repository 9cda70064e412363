using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Xml;

namespace C1.Olap
{
	/// <summary>
	/// A property of the data source's items, as the engine pivots it.
	/// </summary>
	public class C1OlapField
	{
		readonly C1OlapEngine _engine;
		readonly PropertyDescriptor _property;

		public C1OlapField(C1OlapEngine engine, PropertyDescriptor property)
		{
			_engine = engine;
			_property = property;
			Caption = property.DisplayName;
			Values = new ValueSet<object>();
			Filter = new C1OlapFilter();
		}

		public string Name
		{
			get { return _property.Name; }
		}

		/// <summary>
		/// The name shown in view titles.
		/// </summary>
		public string Caption { get; set; }

		/// <summary>
		/// The aggregate that the field shows when it is a value field; a sum by default.
		/// </summary>
		public Subtotal Subtotal { get; set; }

		/// <summary>
		/// The field whose value weighs each item's value, or null to weigh each by 1.
		/// </summary>
		public C1OlapField WeightField { get; set; }

		/// <summary>
		/// The distinct values of the field seen in the data source.
		/// </summary>
		public ValueSet<object> Values { get; private set; }

		public C1OlapFilter Filter { get; private set; }

		/// <summary>
		/// The row, column, value or filter list that holds the field, or null.
		/// </summary>
		public C1OlapFieldList ParentList
		{
			get { return _engine.PivotLists.FirstOrDefault(l => l.Contains(this)); }
		}

		/// <summary>
		/// The field's value on an item; a database null is null.
		/// </summary>
		public object GetValue(object item)
		{
			var value = _property.GetValue(item);
			return value is DBNull ? null : value;
		}

		public double GetWeight(object item)
		{
			return WeightField == null ? 1 : Convert.ToDouble(WeightField.GetValue(item), CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes the field's settings: caption, subtotal and the values that its filter keeps.
		/// </summary>
		public void WriteXml(XmlWriter xw)
		{
			xw.WriteStartElement("Field");
			xw.WriteAttributeString("name", Name);
			xw.WriteAttributeString("caption", Caption);
			xw.WriteAttributeString("subtotal", Subtotal.ToString());
			if (Filter.IsActive)
			{
				xw.WriteStartElement("Filter");
				foreach (var value in Filter.Values)
				{
					xw.WriteStartElement("Value");
					if (value != null)
					{
						xw.WriteAttributeString("type", value.GetType().FullName);
						xw.WriteAttributeString("value", Convert.ToString(value, CultureInfo.InvariantCulture));
					}
					xw.WriteEndElement();
				}
				xw.WriteEndElement();
			}
			xw.WriteEndElement();
		}

		/// <summary>
		/// Reads the settings that <see cref="WriteXml"/> wrote, from a reader of the Field element.
		/// </summary>
		public void ReadXml(XmlReader xr)
		{
			List<object> filter = null;
			while (xr.Read())
			{
				if (xr.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				switch (xr.Name)
				{
					case "Field":
						Caption = xr.GetAttribute("caption") ?? Caption;
						var subtotal = xr.GetAttribute("subtotal");
						if (subtotal != null)
						{
							Subtotal = (Subtotal)Enum.Parse(typeof(Subtotal), subtotal, true);
						}
						break;
					case "Filter":
						filter = new List<object>();
						break;
					case "Value":
						var type = xr.GetAttribute("type");
						filter.Add(type == null ? null : Convert.ChangeType(xr.GetAttribute("value"), Type.GetType(type), CultureInfo.InvariantCulture));
						break;
				}
			}
			Filter.Values = filter;
		}
	}

	/// <summary>
	/// The values of a field that the view keeps; items with other values are filtered out.
	/// </summary>
	public class C1OlapFilter
	{
		/// <summary>
		/// The values kept, or null to keep all.
		/// </summary>
		public ICollection<object> Values { get; set; }

		public bool IsActive
		{
			get { return Values != null; }
		}

		public bool Apply(object value)
		{
			return Values == null || Values.Contains(value);
		}
	}
}
