/*
 * Name parts are bit flags so several can be combined. Token types reuse the same five values and
 * add three more token states.
 */
using System;

namespace ObroVik.AddIns.XLSplitNames
{
    /// <summary>
    /// This Enumeration represents name parts
    /// </summary>
    [Flags]
    public enum NamePartValues
    {
        /// <summary>
        /// None is zero, so it means that no part is selected.
        /// </summary>
        None = 0,
        Prefix = 1,
        FirstName = 2,
        MiddleName = 4,
        LastName = 8,
        Suffix = 16
    }

    internal enum TokenValueType
    {
        Prefix = 1,
        FirstName = 2,
        MiddleName = 4,
        LastName = 8,
        Suffix = 16,
        Unprocessed = 32,
        CommaSeparator = 64,
        Ignored = 128
    }
}
