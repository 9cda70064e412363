using System;
using System.ComponentModel;
using System.Linq;

namespace C1.Olap
{
	/// <summary>
	/// A list of fields of an engine: all its fields, or the fields on its row, column, value or
	/// filter list. It raises ListChanged, with the index of an added field in NewIndex.
	/// </summary>
	public class C1OlapFieldList : BindingList<C1OlapField>
	{
		readonly C1OlapEngine _engine;

		public C1OlapFieldList(C1OlapEngine engine)
		{
			_engine = engine;
			MaxItems = -1;
		}

		/// <summary>
		/// The most fields that the list holds; -1, the default, means no limit.
		/// </summary>
		public int MaxItems { get; set; }

		/// <summary>
		/// The field of the list with the given name, or null.
		/// </summary>
		public C1OlapField this[string name]
		{
			get { return this.FirstOrDefault(f => f.Name == name); }
		}

		/// <summary>
		/// Adds the engine's field of the given name.
		/// </summary>
		public void Add(string name)
		{
			var field = _engine.Fields[name];
			if (field == null)
			{
				throw new ArgumentException("The data source has no field named " + name + ".", "name");
			}
			Add(field);
		}
	}
}
