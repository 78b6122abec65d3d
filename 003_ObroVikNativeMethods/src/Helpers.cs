namespace ObroVik.Helpers
{
	/// <summary>
	/// AdxHelper imports this namespace but uses none of its members; this keeps it declared.
	/// </summary>
	internal static class HelpersNamespace
	{
	}
}
