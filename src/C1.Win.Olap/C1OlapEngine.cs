using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.ComponentModel;
using System.Data;
using C1.Win.Olap;
using System.Xml;

namespace C1.Olap
{
	public class C1OlapEngine
	{
		// ** fields
		IEnumerable         _dataSource;
		C1OlapFieldList     _fields;
		C1OlapFieldList     _rowFields;
		C1OlapFieldList     _columnFields;
		C1OlapFieldList     _filterFields;
		C1OlapFieldList     _valueFields;
		C1OlapFieldList[]   _fieldLists;
		DataTable           _olapTable;
		bool                _showZeros = true;
		bool                _showKeyColumns = false;
		int                 _updating = 0;
		bool                _validatingLists = false;
		bool                _dirty = false;         // true if something changed while updating
		bool                _dataChanged = false;   // true if data source change notifications were received
        bool                _fieldsDirty = false;   // true if field change notifications were received
		int                 _itemCount = 0;         // total items in data source
		int                 _filteredItemCount = 0; // total items after filtering
		Dictionary<DataColumn, C1OlapKey>               _columnKeys;
		Dictionary<DataRow,    C1OlapKey>               _rowKeys;
		Dictionary<C1OlapKey, KeyTallyDictionary>       _tallies;
		IBindingList _defaultView;

		// ** ctor
		public C1OlapEngine()
		{
			// create lists of fields
			_olapTable = new DataTable();
			_fields = new C1OlapFieldList(this);
			_rowFields = new C1OlapFieldList(this);
			_columnFields = new C1OlapFieldList(this);
			_valueFields = new C1OlapFieldList(this);
			_filterFields = new C1OlapFieldList(this);
			_valueFields.MaxItems = 1;
			_fieldLists = new C1OlapFieldList[4] { 
				_rowFields, 
				_columnFields, 
				_valueFields, 
				_filterFields };

			// attach change events
			_fields.ListChanged += new ListChangedEventHandler(_fields_ListChanged);
			_rowFields.ListChanged += new ListChangedEventHandler(_fields_ListChanged);
			_columnFields.ListChanged += new ListChangedEventHandler(_fields_ListChanged);
			_valueFields.ListChanged += new ListChangedEventHandler(_fields_ListChanged);
			_filterFields.ListChanged += new ListChangedEventHandler(_fields_ListChanged);

			// create structures to keep track of row/column/value info
			_columnKeys = new Dictionary<DataColumn, C1OlapKey>();
			_rowKeys = new Dictionary<DataRow, C1OlapKey>();
			_tallies = new Dictionary<C1OlapKey,KeyTallyDictionary>();
		}

		// ** object model...

		/// <summary>
		/// Gets or sets the IEnumerable collection being analyzed.
		/// </summary>
		public IEnumerable DataSource
		{
			get { return _dataSource; }
			set
			{
				if (value != _dataSource)
				{
					// The handler is detached from the old source before the swap, so a replaced
					// list no longer triggers updates.
					var s = _dataSource as IBindingList;
					if (s != null)
						s.ListChanged -= new ListChangedEventHandler(_dataSource_ListChanged);
					_dataSource = value;
					s = _dataSource as IBindingList;
					if (s != null)
						s.ListChanged += new ListChangedEventHandler(_dataSource_ListChanged);
					_dataChanged = true;
					GetFieldsFromDataSource();
				}
			}
		}
		/// <summary>
		/// Gets the collection of <see cref="C1OlapField"/> objects available for use in a view.
		/// </summary>
		public C1OlapFieldList Fields
		{
			get { return _fields; }
		}
		/// <summary>
		/// Gets the collection of <see cref="C1OlapField"/> objects used to define the
		/// rows of the output view.
		/// </summary>
		public C1OlapFieldList RowFields
		{
			get { return _rowFields; }
		}
		/// <summary>
		/// Gets the collection of <see cref="C1OlapField"/> objects used to define the
		/// columns of the output view.
		/// </summary>
		public C1OlapFieldList ColumnFields
		{
			get { return _columnFields; }
		}
		/// <summary>
		/// Gets the collection of <see cref="C1OlapField"/> objects used to determine
		/// the values shown in the output view.
		/// </summary>
		public C1OlapFieldList ValueFields
		{
			get { return _valueFields; }
		}
		/// <summary>
		/// Gets the <see cref="C1OlapField"/> used to determine
		/// the values shown in the output view.
		/// </summary>
		public C1OlapField ValueField
		{
			get
			{
				return _valueFields.Count > 0 ? _valueFields[0] : null;
			}
		}

		/// <summary>
		/// Transposes the row and column fields.
		/// </summary>
		public void TransposeFields()
		{
			var colFields = new List<C1OlapField>();
			var rowFields = new List<C1OlapField>();
			foreach (var f in this.RowFields) rowFields.Add(f);
			foreach (var f in this.ColumnFields) colFields.Add(f);
			try
			{
				this.BeginUpdate();
				this.RowFields.Clear();
				this.ColumnFields.Clear();
				foreach (var f in rowFields) this.ColumnFields.Add(f);
				foreach (var f in colFields) this.RowFields.Add(f);
			}
			finally
			{
				this.EndUpdate();
			}
		}
		/// <summary>
		/// Gets the collection of <see cref="C1OlapField"/> objects used to filter
		/// the data to show in the output view.
		/// </summary>
		public C1OlapFieldList FilterFields
		{
			get { return _filterFields; }
		}

		/// <summary>
		/// Gets a value indicating whether the engine is ready to generate
		/// an output view.
		/// </summary>
		/// <returns>
		/// True if at least one row, column, and value fields are defined.
		/// </returns>
		public bool IsViewDefined
		{
			get { return _valueFields.Count > 0 && (_rowFields.Count > 0 || _columnFields.Count > 0); }
		}

		ShowTotals _showTotalsCols = ShowTotals.GrandTotals;
		ShowTotals _showTotalsRows = ShowTotals.GrandTotals;

		/// <summary>
		/// Gets or sets a value indicating subtotal behavior for 
		/// row grouping fields.
		/// </summary>
		public ShowTotals ShowTotalsRows
		{
			get { return _showTotalsRows; }
			set
			{
				if (value != _showTotalsRows)
				{
					_showTotalsRows = value;
					this.Update();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating subtotal behavior for 
		/// column grouping fields.
		/// </summary>
		public ShowTotals ShowTotalsColumns
		{
			get { return _showTotalsCols; }
			set
			{
				if (value != _showTotalsCols)
				{
					_showTotalsCols = value;
					this.Update();
				}
			}
		}
		/// <summary>
		/// This property is obsolete. Please use <see cref="ShowTotalsRows"/> instead.
		/// </summary>
		[Obsolete("Please use ShowTotalsRows instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowTotalsRow
		{
			get { return _showTotalsRows != ShowTotals.None; }
			set
			{
				if (value != this.ShowTotalsRow)
				{
					_showTotalsRows = value ? ShowTotals.GrandTotals : ShowTotals.None;
					this.Update();
				}
			}
		}
		/// <summary>
		/// This property is obsolete. Please use <see cref="ShowTotalsColumns"/> instead.
		/// </summary>
		[Obsolete("Please use ShowTotalsColumns instead.")]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool ShowTotalsColumn
		{
			get { return _showTotalsCols != ShowTotals.None; }
			set
			{
				if (value != this.ShowTotalsColumn)
				{
					_showTotalsCols = value ? ShowTotals.GrandTotals : ShowTotals.None;
					this.Update();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to include columns
		/// with detailed item data in the output.
		/// </summary>
		public bool ShowKeyColumns
		{
			get { return _showKeyColumns; }
			set
			{
				if (value != _showKeyColumns)
				{
					_showKeyColumns = value;
					this.Update();
				}
			}
		}
		/// <summary>
		/// Gets or sets a value indicating whether to show zero values in the output view.
		/// </summary>
		public bool ShowZeros
		{
			get { return _showZeros; }
			set
			{
				if (value != _showZeros)
				{
					_showZeros = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets a copy of the output view in a <see cref="DataTable"/> object.
		/// </summary>
		public DataTable OlapTable
		{
			get { return _olapTable; }
		}

		/// <summary>
		/// Gets a complete view of the data in a <see cref="IBindingList"/> object.
		/// </summary>
		/// <remarks>You can use this view to display the results in a grid.</remarks>
		public IBindingList OlapDefaultView
		{
			get
			{
				if (_defaultView == null)
					_defaultView = new C1OlapDataView(this);
				return _defaultView;
			}
		}

		/// <summary>
		/// Gets the number of items in the data source.
		/// </summary>
		public int ItemCount
		{
			get { return _itemCount; }
		}
		/// <summary>
		/// Gets the number of items filtered in by this engine. 
		/// </summary>
		public int FilteredItemCount
		{
			get { return _filteredItemCount; }
		}

		/// <summary>
		/// Gets a string describing the output view that would be generated
		/// by this engine.
		/// </summary>
		/// <returns>A string describing the rows, columns, and value fields.</returns>
		public string GetViewTitle()
		{
			var by = Win.Olap.Properties.Resources.TitleBy;
			var and = Win.Olap.Properties.Resources.TitleAnd;
			return GetViewTitle(by, and);
		}

		/// <summary>
		/// Gets a string describing the output view that would be generated
		/// by this engine.
		/// </summary>
		/// <param name="by">Text to show between the value fields and row fields; e.g. "<c>Sum of</c>".</param>
		/// <param name="and">Text to show between the row and column fields; e.g. "<c>and</c>".</param>
		/// <returns>A string describing the rows, columns, and value fields.</returns>
		public string GetViewTitle(string by, string and)
		{
			var a = GetTitle(this.ValueFields);
			var b = GetTitle(this.RowFields);
			var c = GetTitle(this.ColumnFields);
			return a + " " + by + " " + b +
				((b.Length > 0 && c.Length > 0 ? (" " + and + " ") : string.Empty)) + c;
		}
		string GetTitle(C1OlapFieldList fields)
		{
			var sb = new StringBuilder();
			foreach (var f in fields)
			{
				if (sb.Length > 0) sb.Append(", ");
				sb.Append(f.Caption);
			}
			return sb.ToString().Trim();
		}

		/// <summary>
		/// Suspends the recalculation of the output view until the <see cref="EndUpdate"/>
		/// method is called.
		/// </summary>
		public void BeginUpdate()
		{
			_updating++;
		}
		/// <summary>
		/// Resumes the recalculation of the output view and recalculates it
		/// (if there were any changes to the settings while the calculation was suspended).
		/// </summary>
		public void EndUpdate()
		{
			_updating--;
			if (_updating <= 0)
			{
				// The counter is clamped at zero, so an extra EndUpdate cannot leave it negative
				// and block later updates.
				_updating = 0;			
				if (_dirty)
				 	Update();
			}
		}

		/// <summary>
		/// Occurs before the output table is updated.
		/// </summary>
		public event EventHandler Updating;
		/// <summary>
		/// Raises the <see cref="Updating"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected virtual void OnUpdating(EventArgs e)
		{
			if (Updating != null)
				Updating(this, e);
		}
		/// <summary>
		/// Occurs after the view is updated.
		/// </summary>
		public event EventHandler Updated;
		/// <summary>
		/// Raises the <see cref="Updated"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected virtual void OnUpdated(EventArgs e)
		{
			if (Updated != null)
				Updated(this, e);
		}
		/// <summary>
		/// Occurs after the fields are loaded (when the data source is set or after
		/// the C1OlapEngine.Update method is called with an empty field list).
		/// </summary>
		public event EventHandler LoadedFields;
		/// <summary>
		/// Raises the <see cref="LoadedFields"/> event.
		/// </summary>
		/// <param name="e">The <see cref="EventArgs" /> instance containing the event data.</param>
		protected virtual void OnLoadedFields(EventArgs e)
		{
			if (LoadedFields != null)
				LoadedFields(this, e);
		}
		/// <summary>
		/// Recalculates the output view using the current settings.
		/// </summary>
		public void Update()
		{
			// cannot update now? schedule...
			if (_updating > 0)
			{
				// BeginUpdate is active, so the work is only recorded here. EndUpdate runs Update
				// once the counter returns to zero.
				_dirty = true;
				return;
			}

			// no fields? use fields in data source
			_itemCount = _filteredItemCount = 0;
			if (this.Fields.Count == 0 && _dataSource != null)
			{
				GetFieldsFromDataSource();
			}

			// if there were changes in the input list, clear all value sets
			if (_dataChanged || _fieldsDirty)
			{
				if (_dataSource != null)
				{
					foreach (C1OlapField f in this.Fields)
					{
						f.Values.Clear();
					}
				}
			}

			// update the tallies
			_tallies.Clear();
			if (_dataSource != null)
			{
				foreach (object o in _dataSource)
				{
					// update value sets
					if (_dataChanged || _fieldsDirty)
					{
						foreach (C1OlapField f in _fields)
						{
							var value = f.GetValue(o);
							// Null values never enter a field's value set.
							if (value != null) f.Values.Add(value);
						}
					}
					
					// track items
					_itemCount++;

					// check whether item passes the filters
					if (IsViewDefined && ApplyFilter(o))
					{
						// count filtered items
						_filteredItemCount++;

						// cache value to speed performance a little
						var loopRows = ShowTotalsRows == ShowTotals.None ? _rowFields.Count : 0;
						// With GrandTotals the step is the field count, so only the two extremes
						// are tallied. For example, 3 row fields give r = 0 (grand total) and r =
						// 3 (detail). Otherwise the step is 1, so r = 0,1,2,3 also yields each
						// subtotal level. Math.Max keeps the step at least 1 so the loop ends when
						// there are no row fields.
						var rowStep = (ShowTotalsRows == ShowTotals.GrandTotals) ? Math.Max(1, _rowFields.Count) : 1;

						// Same rule as for rows: None gives detail keys only, GrandTotals gives
						// levels 0 and N, and subtotals give every level.
						var loopCols = ShowTotalsColumns == ShowTotals.None ? _columnFields.Count : 0;
						var colStep = (ShowTotalsColumns == ShowTotals.GrandTotals) ? Math.Max(1, _columnFields.Count) : 1;

						// get all permutations of row and column keys (all levels of subtotals)
						for (int r = loopRows; r <= _rowFields.Count; r += rowStep)
						{
							// get row key (and tally dictionary for this row key)
							var rowKey = new C1OlapKey(_rowFields, r, o);
							KeyTallyDictionary dct;
							if (!_tallies.TryGetValue(rowKey, out dct))
							{
								dct = new KeyTallyDictionary();
								_tallies[rowKey] = dct;
							}

							// go on to update columns
							for (int c = loopCols; c <= _columnFields.Count; c += colStep)
							{
								for (int f = 0; f < _valueFields.Count; f++)
								{
									// get column key and tally
									var colKey = new C1OlapKey(_columnFields, c, _valueFields, f, o);
									C1OlapTally tally;
									if (!dct.TryGetValue(colKey, out tally))
									{
										tally = dct[colKey] = new C1OlapTally();
									}

									// and update this cell
									var vFld = _valueFields[f];
									var value = vFld.GetValue(o);
									var weight = vFld.GetWeight(o);
									tally.AddValue(value, weight);
								}
							}
						}
					}
				}
			}
			// The flags are cleared before the events are raised, so a handler that calls Update
			// sees no pending data change. _fieldsDirty is cleared only in
			// GetFieldsFromDataSource.
			_dataChanged = false;
			_dirty = false;
			this.OnUpdating(EventArgs.Empty);
			
			// calculate and fill output table
			this.UpdateOutputTable();
			this.OnUpdated(EventArgs.Empty);
		}
		/// <summary>
		/// Gets an object containing information about a <see cref="DataColumn"/> in
		/// the output grid.
		/// </summary>
		/// <param name="column">Requested <see cref="DataColumn"/>.</param>
		/// <returns>A <see cref="C1OlapKey"/> object describing the source data for the column.</returns>
		public C1OlapKey GetOlapKey(DataColumn column)
		{
			C1OlapKey key;
			return _columnKeys.TryGetValue(column, out key) ? key : null;
		}
		/// <summary>
		/// Gets an object containing information about a <see cref="DataRow"/> in
		/// the output grid.
		/// </summary>
		/// <param name="row">Requested <see cref="DataRow"/>.</param>
		/// <returns>A <see cref="C1OlapKey"/> object describing the source data for the row.</returns>
		public C1OlapKey GetOlapKey(DataRow row)
		{
			C1OlapKey key;
			return _rowKeys.TryGetValue(row, out key) ? key : null;
		}
		C1OlapTally GetOlapTally(C1OlapKey rowKey, C1OlapKey colKey)
		{
			// cell tallies
			if (rowKey != null && colKey != null)
			{
				// Cell case: both keys come from the current _tallies. The indexers throw
				// KeyNotFoundException for a key that is not there.
				var tally = _tallies[rowKey];
				return tally[colKey];
			}

			// row tallies
			if (rowKey != null)
			{
				var tally = new C1OlapTally();
				var dct = _tallies[rowKey];
				foreach (var key in dct.Keys)
				{
					tally.AddTally(dct[key]);
				}
				return tally;
			}

			// column tallies
			if (colKey != null)
			{
				var tally = new C1OlapTally();
				foreach (var key in _tallies.Keys)
				{
					var dct = _tallies[key];
					C1OlapTally subTally;
					if (dct.TryGetValue(colKey, out subTally))
					{
						tally.AddTally(subTally);
					}
				}
				return tally;
			}

			// "grand total" tallies
			{
				var tally = new C1OlapTally();
				foreach (var dct in _tallies.Values)
				{
					foreach (var subTally in dct.Values)
					{
						tally.AddTally(subTally);
					}
				}
				return tally;
			}
		}

		/// <summary>
		/// Gets the detail data for the values in a given row and column in the output view.
		/// </summary>
		/// <param name="row">Row of the output view.</param>
		/// <param name="column">Column of the output view.</param>
		/// <returns>A list object containing the raw data for the selected view row and column.</returns>
		public IList GetDetail(DataRow row, DataColumn column)
		{
			// get row and column keys
			var rowKey = GetOlapKey(row);
			var colKey = GetOlapKey(column);

			// loop through data source items, gather items that match the row/column keys
			var list = new List<object>();
			// The source is rescanned with the current filters instead of using cached tallies.
			foreach (var item in _dataSource)
			{
				if (ApplyFilter(item))
				{
					// A null key (for example a header column with no OlapKey) matches every item,
					// so only the filters narrow the result.
					if (rowKey == null || rowKey.MatchesItem(item))
					{
						if (colKey == null || colKey.MatchesItem(item))
						{
							list.Add(item);
						}
					}
				}
			}

			// return what we found
			return list;
		}
		/// <summary>
		/// Gets the detail data for a given row and column in the output view.
		/// </summary>
		/// <param name="row">Row of the output view.</param>
		/// <param name="columnName">Name of a column in the output view.</param>
		/// <returns>A list containing the raw data for the selected view row and column.</returns>
		public IList GetDetail(DataRow row, string columnName)
		{
			return this.GetDetail(row, _olapTable.Columns[columnName]);
		}

		// ** implementation
		internal C1OlapFieldList[] PivotLists
		{
			get { return _fieldLists; }
		}
		void GetFieldsFromDataSource()
		{
			// BeginUpdate/EndUpdate here turn the many list changes from Clear and Add into at
			// most one Update.
			this.BeginUpdate();

			// clear all fields
			_fields.Clear();

			// get properties from typed data sources
			PropertyDescriptorCollection pdc = null;
			// Properties are tried in this order: ITypedList, then the first item's runtime
			// properties, then the single generic argument of the source type. The last case
			// covers an empty generic list.
			if (_dataSource != null)
			{
				if (_dataSource is ITypedList)
				{
					pdc = ((ITypedList)_dataSource).GetItemProperties(null);
				}
				if (pdc == null)
				{
					foreach (var item in _dataSource)
					{
						pdc = TypeDescriptor.GetProperties(item);
						break;
					}
				}
				if (pdc == null)
				{
					var args = _dataSource.GetType().GetGenericArguments();
					if (args.Length == 1)
					{
						pdc = TypeDescriptor.GetProperties(args[0]);
					}
				}
			}

			// generate fields from property descriptors
			if (pdc != null)
			{
				// convert pdc into list so we can sort it
				var pdcList = new List<PropertyDescriptor>();
				foreach (PropertyDescriptor pd in pdc)
				{
					var type = pd.PropertyType;
					// Arrays, images and list-valued properties cannot be grouped, so they never
					// become fields.
					if (!type.IsArray
						&& !typeof(System.Drawing.Image).IsAssignableFrom(type)
						&& !typeof(IList).IsAssignableFrom(type))
					{
						pdcList.Add(pd);
					}
				}
				// Fields are listed alphabetically by property name, not in declaration order.
				pdcList.Sort(new PropertyDescriptorNameComparer());

				// generate fields from the property descriptors
				foreach (PropertyDescriptor pd in pdcList)
				{
					_fields.Add(new C1OlapField(this, pd));
				}
			}

			// get captions from DataTable view
			var dv = _dataSource as DataView;
			if (dv != null)
			{
				var dt = dv.Table;
				foreach (var field in _fields)
				{
					if (dt.Columns.Contains(field.Name))
					{
						var dc = dt.Columns[field.Name];
						// A DataTable caption is copied only when it differs from the column name,
						// so captions set on fields are kept otherwise.
						if (dc.Caption != dc.ColumnName)
						{
							field.Caption = dc.Caption;
						}
					}
				}
			}

			// notify now if new fields were created
			if (_fields.Count > 0)
			{
				_fieldsDirty = false;
				OnLoadedFields(EventArgs.Empty);
			}

			this.EndUpdate();
		}
		void _dataSource_ListChanged(object sender, ListChangedEventArgs e)
		{
			// re-load fields
			switch (e.ListChangedType)
			{
				// A schema change reloads the fields. Any change, including item edits, then marks
				// the data changed and recomputes.
				case ListChangedType.PropertyDescriptorAdded:
				case ListChangedType.PropertyDescriptorDeleted:
				case ListChangedType.PropertyDescriptorChanged:
					GetFieldsFromDataSource();
					break;
			}

			// update
			_dataChanged = true;
			this.Update();
		}
		void _fields_ListChanged(object sender, ListChangedEventArgs e)
		{
			// track changes to _fields so we can refresh the value sets
			// (this makes for responsive UI; the Update only changes the item sets if there were changes in fields)
			if (sender == _fields)
			{
				_fieldsDirty = true;
			}

			// check lists (but skip if already doing this)
			if (!_validatingLists)
			{
				try
				{
					_validatingLists = true;
					ValidateLists(sender, e);
				}
				finally
				{
					_validatingLists = false;
				}
				this.Update();
			}
		}
		void ValidateLists(object sender, ListChangedEventArgs e)
		{
			// get the fields that changed
			var list = sender as C1OlapFieldList;

			// remove duplicate fields from each list
			RemoveDuplicateFields(_fields);
			foreach (var l in this.PivotLists)
			{
				RemoveDuplicateFields(l);
			}

			// remove pivot fields that were not defined by the user
			foreach (var l in this.PivotLists)
			{
				// The index is stepped back after RemoveAt so the item shifted into slot i is
				// still checked.
				for (int i = 0; i < l.Count; i++)
				{
					if (!_fields.Contains(l[i]))
					{
						l.RemoveAt(i);
						i--;
					}
				}
			}

			if (e.ListChangedType == ListChangedType.ItemAdded)
			{
				// get field that was added
				var field = list[e.NewIndex];

				// make sure it only appears on one of the lists
				if (list != _fields)
				{
					foreach (var l in this.PivotLists)
					{
						if (l != list && l.Contains(field))
						{
							l.Remove(field);
						}
					}
				}
			}

			// make sure no list gets too long
			foreach (var l in this.PivotLists)
			{
				// A negative MaxItems means the list has no limit.
				var max = l.MaxItems < 0 ? int.MaxValue : l.MaxItems;
				if (l.Count > max)
				{
					// this shows logical behavior for ValueFields.MaxItems: if a new
					// field is added, ditch the old ones
					var field = e != null && e.NewIndex > -1 ? list[e.NewIndex] : null;
					while (l.Count > max)
					{
						var index = l.Count - 1;
						if (l[index] == field && index > 0)
						{
							index--;
						}
						l.RemoveAt(index);
					}
				}
			}
		}
		void RemoveDuplicateFields(C1OlapFieldList list)
		{
			// O(n²) pairwise scan. The first occurrence is kept and later equal entries are
			// removed, with j stepped back after each removal.
			for (int i = 0; i < list.Count - 1; i++)
			{
				for (int j = i + 1; j < list.Count; j++)
				{
					if (object.Equals(list[i], list[j]))
					{
						list.RemoveAt(j);
						j--;
					}
				}
			}
		}
		bool ApplyFilter(object dataObject)
		{
			foreach (var f in _fields)
			{
				// Only fields placed on some list (non-null ParentList) with an active filter take
				// part, and the first failing filter rejects the item.
				if (f.ParentList != null && f.Filter.IsActive)
				{
					var value = f.GetValue(dataObject);
					if (!f.Filter.Apply(value))
					{
						return false;
					}
				}
			}
			return true;
		}
		void UpdateOutputTable()
		{
			// clear output table
			var dt = _olapTable;
			dt.BeginLoadData();
			dt.Columns.Clear();
			dt.Rows.Clear();
			dt.DefaultView.Sort = null;
			dt.DefaultView.RowFilter = null;
			// The sort and filter on both views are reset because the table's columns are about to
			// be rebuilt.
			this.OlapDefaultView.RemoveSort();
			_columnKeys.Clear();
			_rowKeys.Clear();

			// make sure there are rows, columns, and values to show
			if (this.IsViewDefined)
			{
				// sort the row keys
				ValueSet<C1OlapKey> rows = new ValueSet<C1OlapKey>();
				foreach (var key in _tallies.Keys)
				{
					rows.Add(key);
				}
				rows.Sort();

				// sort the column keys
				ValueSet<C1OlapKey> cols = new ValueSet<C1OlapKey>();
				// The column set is the union of column keys across all rows, so every row gets
				// the same columns even where it has no tally.
				foreach (var key1 in _tallies.Keys)
				{
					var dct = _tallies[key1];
					foreach (var key2 in dct.Keys)
					{
						cols.Add(key2);
					}
				}
				cols.Sort();

				// add row headers
				if (this.ShowKeyColumns)
				{
					foreach (var f in this.RowFields)
					{
						dt.Columns.Add(f.Name, typeof(string));
					}
				}

				// add columns for each column key
				foreach (var key in cols)
				{
					var name = key.ToString();
					var col = dt.Columns.Add(name, typeof(double));
					if (this.ShowZeros)
					{
						// A default of 0 makes cells with no tally show zero. Without ShowZeros
						// they stay DBNull.
						col.DefaultValue = 0.0;
					}
					_columnKeys[col] = key;
				}

				// add rows for each row key
				foreach (var rowKey in rows)
				{
					// create new DataRow and save key
					var row = dt.NewRow();
					_rowKeys[row] = rowKey;

					// add row headers
					if (this.ShowKeyColumns)
					{
						for (int i = 0; i < this.RowFields.Count; i++)
						{
							var name = this.RowFields[i].Name;
							row[name] = rowKey.GetFormattedValue(i);
						}
					}

					// locate subtallie dictionary corresponding to this row
					var dct = _tallies[rowKey];

					// add values for each column
					foreach (var colKey in dct.Keys)
					{
						// Only keys carrying a value field produce cell values.
						if (colKey.ValueField != null) // if the engine generated value fields, all keys have a valuefield
						{
							var subtotal = colKey.ValueField.Subtotal;
							var tally = this.GetOlapTally(rowKey, colKey);
							var name = colKey.ToString();
							var agg = tally.GetAggregate(subtotal);
							// With ShowZeros off, zero aggregates are left as DBNull, so they
							// appear empty.
							if (this.ShowZeros || agg != 0.0)
							{
								row[name] = agg;
							}
						}
					}

					// add the row to the table
					dt.Rows.Add(row);
				}
			}

			// finished update
			dt.EndLoadData();
		}

		// ** totals for OlapPivotEngine... (dll-private so we don't confuse users)
		internal Dictionary<DataRow, bool> GetTotalRows()
		{
			var dic = new Dictionary<DataRow, bool>();
			foreach (DataRow row in _olapTable.Rows)
			{
				var key = this.GetOlapKey(row);
				// A key with fewer values than there are row fields is a subtotal or grand total
				// row. Rows without a key are also treated as totals.
				if (key == null || key.Values.Length < _rowFields.Count)
				{
					dic[row] = true;
				}
			}
			return dic;
		}
		internal Dictionary<DataColumn, bool> GetTotalColumns()
		{
			var dic = new Dictionary<DataColumn, bool>();
			foreach (DataColumn col in _olapTable.Columns)
			{
				var key = this.GetOlapKey(col);
				if (key == null || key.Values.Length < _columnFields.Count)
				{
					dic[col] = true;
				}
			}
			return dic;
		}

		// ** serialization (make OlapEngine look like C1OlapEngine)
		public void WriteXml(XmlWriter xw)
		{
			xw.WriteStartElement("C1OlapEngine");

			// save settings
			xw.WriteAttributeString( "ShowZeros", ShowZeros.ToString() );
			xw.WriteAttributeString( "ShowTotalsRows", ShowTotalsRows.ToString() );
			xw.WriteAttributeString( "ShowTotalsColumns", ShowTotalsColumns.ToString() );
			bool writeWeights = false;

			// save field properties, determine whether we have field weight to save also
			xw.WriteStartElement( "Fields" );
			foreach( C1OlapField fld in this.Fields)
			{
				fld.WriteXml( xw );
				// The FieldWeights section is written only if at least one field has a weight
				// field.
				writeWeights |= fld.WeightField != null;
			}
			xw.WriteEndElement();

			// save field weights
			if (writeWeights)
			{
				xw.WriteStartElement("FieldWeights");
				foreach (C1OlapField fld in this.Fields)
				{
					if (fld.WeightField != null)
					{
						xw.WriteStartElement("Field");
						xw.WriteAttributeString("field", fld.Name);
						xw.WriteAttributeString("weight", fld.WeightField.Name);
						xw.WriteEndElement();
					}
				}
				xw.WriteEndElement();
			}

			// save field definitions
			WritePivotFields( xw, "RowFields", this.RowFields);
			WritePivotFields( xw, "ColumnFields", this.ColumnFields);
			WritePivotFields( xw, "ValueFields", this.ValueFields);
			WritePivotFields( xw, "FilterFields", this.FilterFields);

			xw.WriteEndElement();
		}
		static void WritePivotFields(XmlWriter xw, string name, C1OlapFieldList fields)
		{
			// The default MaxItems is 1 for ValueFields and -1 for the others. A list at its
			// default and empty is not written at all.
			var maxItems = name == "ValueFields" ? 1 : -1;
			if (fields.MaxItems != maxItems || fields.Count > 0)
			{
				xw.WriteStartElement(name);
				if (fields.MaxItems != maxItems)
				{
					xw.WriteAttributeString("MaxItems", fields.MaxItems.ToString());
				}
				foreach (C1OlapField f in fields)
				{
					xw.WriteStartElement("Field");
					xw.WriteAttributeString("name", f.Name);
					xw.WriteEndElement();
				}
				xw.WriteEndElement();
			}
		}
		public void WriteXml(string path)
		{
			using (var stream = new FileStream(path, FileMode.Create))
			{
				using (var xw = XmlWriter.Create(stream, GetXmlWriterSettings()))
				{
					WriteXml(xw);
				}
			}
		}
		public void ReadXml(XmlReader xr)
		{
			try
			{
				this.BeginUpdate();

				// clear old view properties
				this.ShowTotalsRows = ShowTotals.GrandTotals;
				this.ShowTotalsColumns = ShowTotals.GrandTotals;
				this.ShowZeros = true;
				this.RowFields.Clear();
				this.ColumnFields.Clear();
				this.ValueFields.Clear();
				this.FilterFields.Clear();
				foreach (var f in this.Fields)
				{
					f.WeightField = null;
				}

				// load new view
				for (bool bDone = false; !bDone; bDone = !xr.Read())
				{
					if (xr.NodeType == XmlNodeType.Element)
					{
						switch (xr.Name)
						{
							case "C1OlapEngine":
								if (xr.MoveToAttribute("ShowTotalsRows"))
								{
									this.ShowTotalsRows = (ShowTotals)Enum.Parse(typeof(ShowTotals), xr.Value, true);
								}
								if (xr.MoveToAttribute("ShowTotalsColumns"))
								{
									this.ShowTotalsColumns = (ShowTotals)Enum.Parse(typeof(ShowTotals), xr.Value, true);
								}
								// Older boolean attributes are read after the enum ones, so when
								// both are present the boolean wins.
								if (xr.MoveToAttribute("ShowTotalsRow")) // legacy support
								{
									this.ShowTotalsRows = Boolean.Parse(xr.Value) ? ShowTotals.GrandTotals : ShowTotals.None;
								}
								if (xr.MoveToAttribute("ShowTotalsColumn")) // legacy support
								{
									this.ShowTotalsColumns = Boolean.Parse(xr.Value) ? ShowTotals.GrandTotals : ShowTotals.None;
								}
								if (xr.MoveToAttribute("ShowZeros"))
								{
									this.ShowZeros = Boolean.Parse(xr.Value);
								}
								break;
							case "Fields":
								// need to get fields from data source before we can restore them
								if (_fieldsDirty)
								{
									GetFieldsFromDataSource();
								}
								ReadFields(xr, this.Fields);
								break;
							case "FieldWeights":
								ReadFieldWeights(xr, this.Fields);
								break;
							case "RowFields":
								ReadFieldNames(xr, this.RowFields, -1);
								break;
							case "ColumnFields":
								ReadFieldNames(xr, this.ColumnFields, -1);
								break;
							case "ValueFields":
								ReadFieldNames(xr, this.ValueFields, 1);
								break;
							case "FilterFields":
								ReadFieldNames(xr, this.FilterFields, -1);
								break;
						}
					}
					else
					{
						if (xr.NodeType == XmlNodeType.EndElement && xr.Name == "C1OlapEngine")
						{
							break;
						}
					}
				}
			}
			finally
			{
				this.EndUpdate();
			}
		}
		static void ReadFields(XmlReader xr, C1OlapFieldList list)
		{
			xr = xr.ReadSubtree();
			// Fields not named in the XML are removed from Fields, and ValidateLists then removes
			// them from the pivot lists too.
			var orphans = new List<C1OlapField>(list);
			for (bool bDone = false; !bDone; bDone = !xr.Read())
			{
				if (xr.NodeType == XmlNodeType.Element && xr.Name == "Field" && xr.MoveToAttribute("name"))
				{// note: this changes the relative order of fields...
					var name = xr.Value;
					// The name indexer is expected to find the field. What happens for a name the
					// source lacks depends on C1OlapFieldList.
					var field = list[name];
					xr.MoveToElement();
					field.ReadXml(xr.ReadSubtree());
					orphans.Remove(field);
				}
			}
			foreach (var field in orphans)
			{
				list.Remove(field);
			}
		}
		static void ReadFieldWeights(XmlReader xr, C1OlapFieldList list)
		{
			xr = xr.ReadSubtree();
			for (bool bDone = false; !bDone; bDone = !xr.Read())
			{
				if (xr.NodeType == XmlNodeType.Element && xr.Name == "Field" && xr.MoveToAttribute("field"))
				{
					var field = list[xr.Value];
					if (xr.MoveToAttribute("weight"))
					{
						var weight = list[xr.Value];
						field.WeightField = weight;
					}
				}
			}
		}
		static void ReadFieldNames(XmlReader xr, C1OlapFieldList list, int maxItems)
		{
			var maxItemsStr = xr.GetAttribute("MaxItems");
			if (maxItemsStr != null)
			{
				// A MaxItems attribute that does not parse sets maxItems to 0, because TryParse
				// zeroes its out value on failure.
				int.TryParse(maxItemsStr, out maxItems);
			}
			// MaxItems is set before Clear and the Adds, so trimming in ValidateLists uses the
			// loaded limit.
			list.MaxItems = maxItems;
			xr = xr.ReadSubtree();
			list.Clear();
			for (bool bDone = false; !bDone; bDone = !xr.Read())
			{
				if (xr.NodeType == XmlNodeType.Element && xr.Name == "Field" && xr.MoveToAttribute("name"))
				{
					list.Add(xr.Value);
				}
			}
		}

		public void ReadXml(string path)
		{
			using (var stream = new FileStream(path, FileMode.Open))
			{
				var xr = XmlReader.Create(stream);
				this.ReadXml(xr);
			}
		}
		/// <summary>
		/// The layout as an XML string in the same format as WriteXml and ReadXml.
		/// </summary>
		public string ViewDefinition
		{
			get
			{
				var sb = new StringBuilder();
				using (var xw = XmlWriter.Create(sb, GetXmlWriterSettings()))
				{
					WriteXml(xw);
				}
				return sb.ToString();
			}
			set
			{
				var sr = new StringReader(value);
				var xr = XmlReader.Create(sr);
				this.ReadXml(xr);
			}
		}

		internal static XmlWriterSettings GetXmlWriterSettings()
		{
			var s = new XmlWriterSettings();
			s.Encoding = Encoding.UTF8;
			s.Indent = true;
			// No declaration is written, so the text can be embedded, for example in
			// ViewDefinition.
			s.OmitXmlDeclaration = true;
			return s;
		}

		// ** private classes

		class PropertyDescriptorNameComparer : IComparer<PropertyDescriptor>
		{
			public int Compare(PropertyDescriptor x, PropertyDescriptor y)
			{
				return String.Compare(x.Name, y.Name);
			}
		}
		/// <summary>
		/// Column key to tally, for one row key.
		/// </summary>
		class KeyTallyDictionary : Dictionary<C1OlapKey, C1OlapTally> { }
	}
}
