/*
 * Immutable record that bundles a name, an AsyncHandler callback, its argument object and an
 * integer ID, all fixed at construction.
 */
namespace AdxHelper
{
	class AsyncProc
	{
		internal string Name { get; private set; }
		internal AsyncHandler Action { get; private set; }
		internal object Param { get; private set; }
		internal int ID { get; private set; }

		internal AsyncProc(string name, AsyncHandler action, object param, int id)
		{
			this.Name = name;
			this.ID = id;
			this.Action = action;
			this.Param = param;
		}
	}
}
