namespace Solrovia.Unison.Common.Schema
{
    using System;

    /// <summary>
    /// Enum detailing the compare operator used in a macro
    /// </summary>
    [Flags]
    public enum ComparisonType : short
    {
        /// <summary>
        /// Zero is no bit, so a Flags test such as HasFlag(All) is true for every value; check All
        /// with equality.
        /// </summary>
        All           =   0,    // Set all conditions
        /// <summary>
        /// Bits combine, for example EqualTo | NotEqualTo gives 3.
        /// </summary>
        EqualTo       =   1,   // "=="  single bit used in flags ComparisonType evaluation
        NotEqualTo    =   2,   // "!="  single bit used in flags ComparisonType evaluation
        GreaterThan   =   4,   // ">"   single bit used in flags ComparisonType evaluation
        LessThan      =   8,       // "<"   single bit used in flags ComparisonType evaluation
    }
}
