/*
 * Runs the pivot engine over a seven-row sales table through its DefaultView and checks the pivot
 * table it builds: row keys, column names, cells, totals, filters, subtotal kinds, weighting, view
 * round trips and update batching. Pivot fills the field lists between BeginUpdate and EndUpdate,
 * so each engine is computed once. The helpers then find rows by their joined key and cells by
 * column name.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using C1.Olap;
using Xunit;

namespace Tests
{
    /// <summary>The pivot engine on a DataTable's view, as a caller uses it.</summary>
    public class PivotEngineTests
    {
        /// <summary>
        /// Amount totals by region are East 270, West 180 and North 40, or 490 in all. By product
        /// they are Apples 300, Pears 160 and Plums 30. North has no Apples or Plums rows, which
        /// the zero and empty-cell tests rely on.
        /// </summary>
        static DataTable Sales()
        {
            var table = new DataTable();
            table.Columns.Add("Region", typeof(string));
            table.Columns.Add("Product", typeof(string));
            table.Columns.Add("Quarter", typeof(string));
            table.Columns.Add("Amount", typeof(double));
            table.Columns.Add("Units", typeof(int));
            table.Rows.Add("East", "Apples", "Q1", 100, 1);
            table.Rows.Add("East", "Pears", "Q1", 50, 2);
            table.Rows.Add("East", "Apples", "Q2", 120, 3);
            table.Rows.Add("West", "Apples", "Q1", 80, 1);
            table.Rows.Add("West", "Pears", "Q2", 70, 2);
            table.Rows.Add("West", "Plums", "Q2", 30, 1);
            table.Rows.Add("North", "Pears", "Q1", 40, 4);
            return table;
        }

        /// <summary>
        /// Rows are split without the Where filter that columns get, so rows needs at least one
        /// name while columns may be empty. The setUp action runs after BeginUpdate, so its
        /// settings are in place before the single computation at EndUpdate.
        /// </summary>
        static C1OlapEngine Pivot(DataTable table, string rows, string columns, Action<C1OlapEngine> setUp = null)
        {
            var engine = new C1OlapEngine();
            engine.DataSource = table.DefaultView;
            engine.BeginUpdate();
            setUp?.Invoke(engine);
            foreach (var field in rows.Split(',')) engine.RowFields.Add(field);
            foreach (var field in columns.Split(',').Where(f => f.Length > 0)) engine.ColumnFields.Add(field);
            engine.ValueFields.Add("Amount");
            engine.EndUpdate();
            return engine;
        }

        /// <summary>A row's key values joined by "/": "East/Q1", "East" for its subtotal, "" for the grand total.</summary>
        static string RowKey(C1OlapEngine engine, DataRow row)
        {
            return string.Join("/", engine.GetOlapKey(row).Values);
        }

        static IEnumerable<string> RowKeys(C1OlapEngine engine)
        {
            // Rows come back in table order, so the sequence checks also fix the order of groups
            // and totals.
            return engine.OlapTable.Rows.Cast<DataRow>().Select(r => RowKey(engine, r));
        }

        static object Cell(C1OlapEngine engine, string rowKey, string column)
        {
            // Single fails when no row, or more than one, has the key.
            return engine.OlapTable.Rows.Cast<DataRow>().Single(r => RowKey(engine, r) == rowKey)[column];
        }

        static IEnumerable<string> Columns(C1OlapEngine engine)
        {
            // A column name joins the column field's value and the value field with ";", as in
            // "Apples;Amount". The row-total column is named after the value field alone.
            return engine.OlapTable.Columns.Cast<DataColumn>().Select(c => c.ColumnName);
        }

        static IEnumerable<string> Names(C1OlapFieldList list)
        {
            return list.Select(f => f.Name);
        }

        [Fact]
        public void PivotWithGrandTotals()
        {
            var engine = Pivot(Sales(), "Region", "Product");

            // Regions sort alphabetically, and the grand-total row comes last.
            Assert.Equal(new[] { "East", "North", "West", "" }, RowKeys(engine));
            Assert.Equal(new[] { "Apples;Amount", "Pears;Amount", "Plums;Amount", "Amount" }, Columns(engine));
            // East Apples is 100 + 120 = 220, from its Q1 and Q2 rows.
            Assert.Equal(220.0, Cell(engine, "East", "Apples;Amount"));
            // North has no Plums, and with ShowZeros at its default the cell reads 0 rather than
            // DBNull.
            Assert.Equal(0.0, Cell(engine, "North", "Plums;Amount"));
            // West's total is 80 + 70 + 30 = 180, the Pears grand total is 50 + 70 + 40 = 160, and
            // all sales come to 490.
            Assert.Equal(180.0, Cell(engine, "West", "Amount"));
            Assert.Equal(160.0, Cell(engine, "", "Pears;Amount"));
            Assert.Equal(490.0, Cell(engine, "", "Amount"));
        }

        [Fact]
        public void SubtotalsFollowTheirGroupsAndNoTotalsLeavesOnlyTheDetail()
        {
            var engine = Pivot(Sales(), "Region,Quarter", "Product", e =>
            {
                e.ShowTotalsRows = ShowTotals.Subtotals;
                e.ShowTotalsColumns = ShowTotals.None;
            });

            // Each region's subtotal row follows its quarter rows, and the grand total still comes
            // last. North has only Q1.
            Assert.Equal(new[] { "East/Q1", "East/Q2", "East", "North/Q1", "North", "West/Q1", "West/Q2", "West", "" }, RowKeys(engine));
            Assert.Equal(new[] { "Apples;Amount", "Pears;Amount", "Plums;Amount" }, Columns(engine));
            Assert.Equal(220.0, Cell(engine, "East", "Apples;Amount"));
            // The West Pears subtotal is its single Q2 row of 70.
            Assert.Equal(70.0, Cell(engine, "West", "Pears;Amount"));

            // Setting the option alone rebuilds the table; neither Update nor EndUpdate is called
            // before the check.
            engine.ShowTotalsRows = ShowTotals.None;
            Assert.Equal(new[] { "East/Q1", "East/Q2", "North/Q1", "West/Q1", "West/Q2" }, RowKeys(engine));
        }

        [Fact]
        public void DetailOfACellIsTheItemsBehindIt()
        {
            var engine = Pivot(Sales(), "Region", "Product");
            // The first row is East, as the sort order above shows.
            var east = engine.OlapTable.Rows.Cast<DataRow>().First();

            // GetDetail returns the source rows behind one cell, as DataRowView items of the
            // table's view.
            var detail = engine.GetDetail(east, "Apples;Amount").Cast<DataRowView>();

            // Only the East Apples rows, Q1 then Q2, in source order.
            Assert.Equal(new[] { 100.0, 120.0 }, detail.Select(r => (double)r["Amount"]));
        }

        [Fact]
        public void ViewWrittenAndReadBackGivesTheSameView()
        {
            var sales = Sales();
            // Each option set here must survive the ViewDefinition round trip. The engine that
            // loads the view is given only the data source beforehand.
            var saved = Pivot(sales, "Region", "Product", e =>
            {
                e.ShowZeros = false;
                e.ShowTotalsColumns = ShowTotals.None;
                e.Fields["Amount"].Caption = "Sales";
                e.Fields["Amount"].Subtotal = Subtotal.Average;
                e.Fields["Amount"].WeightField = e.Fields["Units"];
                e.Fields["Region"].Filter.Values = new object[] { "East", "West" };
            });

            var loaded = new C1OlapEngine { DataSource = sales.DefaultView };
            // Assigning ViewDefinition restores the field lists and options and builds the table,
            // because no Update is called before the checks.
            loaded.ViewDefinition = saved.ViewDefinition;

            Assert.Equal(new[] { "Region" }, Names(loaded.RowFields));
            Assert.Equal(new[] { "Product" }, Names(loaded.ColumnFields));
            Assert.Equal(new[] { "Amount" }, Names(loaded.ValueFields));
            Assert.False(loaded.ShowZeros);
            Assert.Equal(ShowTotals.None, loaded.ShowTotalsColumns);
            var amount = loaded.Fields["Amount"];
            Assert.Equal("Sales", amount.Caption);
            Assert.Equal(Subtotal.Average, amount.Subtotal);
            Assert.Equal("Units", amount.WeightField.Name);
            Assert.Equal(new object[] { "East", "West" }, loaded.Fields["Region"].Filter.Values);
            Assert.Equal(Columns(saved), Columns(loaded));
            Assert.Equal(saved.OlapTable.Rows.Cast<DataRow>().Select(r => r.ItemArray), loaded.OlapTable.Rows.Cast<DataRow>().Select(r => r.ItemArray));
            // This is the average weighted by Units: (100 * 1 + 120 * 3) / (1 + 3) = 460 / 4 =
            // 115.
            Assert.Equal(115.0, Cell(loaded, "East", "Apples;Amount"));
        }

        [Fact]
        public void TransposeSwapsRowsAndColumns()
        {
            var engine = Pivot(Sales(), "Region", "Product");

            // The table is rebuilt without an explicit Update.
            engine.TransposeFields();

            Assert.Equal(new[] { "Product" }, Names(engine.RowFields));
            Assert.Equal(new[] { "Region" }, Names(engine.ColumnFields));
            Assert.Equal(new[] { "Apples", "Pears", "Plums", "" }, RowKeys(engine));
            // Apples in East is still 220, now under the column "East;Amount".
            Assert.Equal(220.0, Cell(engine, "Apples", "East;Amount"));
        }

        [Fact]
        public void ViewTitleNamesTheValueRowAndColumnFields()
        {
            // With a column field, the title joins the row and column fields with "and". With row
            // fields only, they are listed with commas.
            Assert.Equal("Amount by Region and Product", Pivot(Sales(), "Region", "Product").GetViewTitle());
            Assert.Equal("Amount by Region, Quarter", Pivot(Sales(), "Region,Quarter", "").GetViewTitle());
        }

        [Fact]
        public void FilterKeepsOnlyTheItemsWithItsValues()
        {
            var engine = Pivot(Sales(), "Product", "Region");

            // Filter values list the items to keep, and Update is called after the change.
            engine.Fields["Region"].Filter.Values = new object[] { "East" };
            engine.Update();

            // Only East remains as a column, next to the row-total column.
            Assert.Equal(new[] { "East;Amount", "Amount" }, Columns(engine));
            Assert.Equal(270.0, Cell(engine, "", "Amount"));
            // ItemCount counts all seven source rows, and FilteredItemCount the three East rows
            // that pass the filter.
            Assert.Equal(7, engine.ItemCount);
            Assert.Equal(3, engine.FilteredItemCount);
        }

        [Theory]
        [InlineData(Subtotal.Sum, 220.0)]
        [InlineData(Subtotal.Count, 2.0)]
        [InlineData(Subtotal.Average, 110.0)]
        [InlineData(Subtotal.Maximum, 120.0)]
        [InlineData(Subtotal.Minimum, 100.0)]
        public void ValueFieldShowsItsSubtotalAndANullValueCountsNothing(Subtotal subtotal, double expected)
        {
            var sales = Sales();
            // Adds an eighth East Apples row with a null Amount, which changes no subtotal: Count
            // stays 2, Average is 220 / 2 = 110, Minimum 100 and Maximum 120.
            sales.Rows.Add("East", "Apples", "Q3", DBNull.Value, 5);

            var engine = Pivot(sales, "Region", "Product", e => e.Fields["Amount"].Subtotal = subtotal);

            Assert.Equal(expected, Cell(engine, "East", "Apples;Amount"));
        }

        [Fact]
        public void WeightFieldWeighsEachValue()
        {
            // A weighted sum multiplies each Amount by its Units value, giving 100 + 360 = 460 for
            // East Apples.
            var engine = Pivot(Sales(), "Region", "Product", e => e.Fields["Amount"].WeightField = e.Fields["Units"]);

            Assert.Equal(100.0 * 1 + 120.0 * 3, Cell(engine, "East", "Apples;Amount"));
        }

        [Fact]
        public void ValueListKeepsOneFieldAndTheNewOneReplacesTheOld()
        {
            var engine = Pivot(Sales(), "Region", "Product");

            // Adding Units to the value list replaces Amount rather than adding a second value
            // field, so the row-total column is named "Units" alone.
            engine.ValueFields.Add("Units");

            Assert.Equal(new[] { "Units" }, Names(engine.ValueFields));
            // East units across all products: 1 + 2 + 3 = 6.
            Assert.Equal(6.0, Cell(engine, "East", "Units"));
        }

        [Fact]
        public void FieldAddedToOneListLeavesTheOthers()
        {
            var engine = Pivot(Sales(), "Region", "Product");

            // A field sits in one list at a time, so adding Region to the columns takes it out of
            // the rows.
            engine.ColumnFields.Add("Region");

            Assert.Empty(engine.RowFields);
            Assert.Equal(new[] { "Product", "Region" }, Names(engine.ColumnFields));
            // ParentList is the list that holds the field, and it is null for a field that is in
            // no list.
            Assert.Same(engine.ColumnFields, engine.Fields["Region"].ParentList);
            Assert.Null(engine.Fields["Quarter"].ParentList);
        }

        [Fact]
        public void WithoutShowZerosAnEmptyCellStaysEmpty()
        {
            // With ShowZeros off, North Apples, which has no source rows, holds DBNull. Turning
            // the option on shows 0 straight away.
            var engine = Pivot(Sales(), "Region", "Product", e => e.ShowZeros = false);

            Assert.Equal(DBNull.Value, Cell(engine, "North", "Apples;Amount"));
            engine.ShowZeros = true;
            Assert.Equal(0.0, Cell(engine, "North", "Apples;Amount"));
        }

        [Fact]
        public void UpdatesWaitForEndUpdate()
        {
            // Pivot is not used here, so the batching can be counted from the first field change.
            var engine = new C1OlapEngine { DataSource = Sales().DefaultView };
            var updates = 0;
            engine.Updated += (s, e) => updates++;

            engine.BeginUpdate();
            engine.RowFields.Add("Region");
            engine.ColumnFields.Add("Product");
            engine.ValueFields.Add("Amount");
            // Inside the batch, no field change builds the table or raises Updated, and the table
            // has no columns yet.
            Assert.Equal(0, updates);
            Assert.Empty(Columns(engine));

            // EndUpdate builds the table once and raises Updated exactly once.
            engine.EndUpdate();
            Assert.Equal(1, updates);
            Assert.Equal(490.0, Cell(engine, "", "Amount"));
        }

        [Fact]
        public void DataViewSourceGivesItsColumnsCaptions()
        {
            var sales = Sales();
            // A DataColumn caption becomes the field's caption and appears in the view title. A
            // column whose caption was never set keeps its name as its caption.
            sales.Columns["Amount"].Caption = "Sales amount";

            var engine = Pivot(sales, "Region", "");

            Assert.Equal("Sales amount", engine.Fields["Amount"].Caption);
            Assert.Equal("Region", engine.Fields["Region"].Caption);
            Assert.Equal("Sales amount by Region", engine.GetViewTitle());
        }
    }
}
