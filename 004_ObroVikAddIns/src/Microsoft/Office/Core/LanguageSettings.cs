/*
 * Declares a COM interface with one read-only int indexer keyed by language ID.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Security.Permissions;

namespace Microsoft.Office.Core
{
	/// <summary>
	/// LanguageSettings interface.
	/// </summary>
	[ComImport]
	[Guid("000C0353-0000-0000-C000-000000000046")]
	[TypeIdentifier]
	public interface LanguageSettings : _IMsoDispObj
	{
		/// <summary>
		/// IndexerName exposes the indexer as property LanguageID; its getter uses dispatch ID 1.
		/// </summary>
		[IndexerName("LanguageID")]
		int this[[In] MsoAppLanguageID Id]
		{
			[DispId(1)]
			get;
		}
	}
}
