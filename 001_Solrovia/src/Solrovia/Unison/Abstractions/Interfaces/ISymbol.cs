using Solrovia.Unison.Abstractions.Enums;

namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// Named image blob; DataFormat says how to read Data.
    /// </summary>
    public interface ISymbol : INamedEntity
    {
        /// <summary>
        /// Raw bytes, interpreted only through DataFormat, where 0 means an unknown format.
        /// </summary>
        byte[] Data { get; set; }

        /// <summary>
        /// 0 : Unknown Format (blob)
        /// 1 : .BMP / .MAP etc - native unison, sql-based graphic layouts
        /// 2 : PNG
        /// 3 : TIF
        /// 4 : JPG
        /// </summary>
        SymbolFormat DataFormat { get; set; }
        /// <summary>
        /// Nullable, so null means no symbol ID is set.
        /// </summary>
        int? SymbolID { get; set; }
    }
}
