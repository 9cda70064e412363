using System.Data;

namespace C1.Olap
{
	/// <summary>
	/// The view of the engine's <see cref="C1OlapEngine.OlapTable"/> that a grid binds to, sorts and filters.
	/// </summary>
	public class C1OlapDataView : DataView
	{
		public C1OlapDataView(C1OlapEngine engine)
			: base(engine.OlapTable)
		{
		}
	}
}
