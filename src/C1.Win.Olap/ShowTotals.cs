namespace C1.Olap
{
	/// <summary>
	/// Which totals the output view shows for the row or column fields.
	/// </summary>
	public enum ShowTotals
	{
		/// <summary>No totals: only the keys made of all the fields.</summary>
		None,
		/// <summary>One grand total, after all the keys.</summary>
		GrandTotals,
		/// <summary>A subtotal after each group of keys at every level, and the grand total.</summary>
		Subtotals,
	}

	/// <summary>
	/// The aggregate that a value field shows in each cell.
	/// </summary>
	public enum Subtotal
	{
		Sum,
		Count,
		Average,
		Maximum,
		Minimum,
	}
}
