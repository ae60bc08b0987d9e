namespace Solrovia.Unison.Common.Logging.UnisonLogger
{
    /// <summary>
    /// Represents a scope of a kind of messages of a given category. 
    /// It should be used outside of the main logging loop where every message is considered to be the same category of messages
    /// </summary>
    public readonly struct UnisonLogCategoryScope
    {
        /// <summary>
        /// Readonly struct, so both values are fixed at construction; a copy still refers to the
        /// same State object.
        /// </summary>
        public UnisonLogCategoryScope(string categoryName, object state)
        {
            CategoryName = categoryName;
            State = state;
        }
        public string CategoryName { get; }
        public object State { get; }
    }
}
