namespace NeoLinq.Generator
{
    public enum AccessModifier
    {
        Public,
        Internal,
        Protected,
        ProtectedInternal,
        Private
    }

    public enum AssociationType
    {
        ManyToOne,
        OneToMany,
        OneToOne
    }

    /// <summary>
    /// When a column's value is read back from the database after a submit.
    /// </summary>
    public enum AutoSync
    {
        Default,
        Always,
        Never,
        OnInsert,
        OnUpdate
    }

    /// <summary>
    /// How a table's database-generated values are read back after an insert.
    /// </summary>
    public enum AutoSyncMode
    {
        Default,
        Always,
        Never
    }
}
