namespace Solrovia.Unison.Common.Schema.ManualWriter
{
    using System;

    /// <summary>
    /// TEnum is limited to value types implementing IConvertible; the constraint alone does not
    /// make it an enum.
    /// </summary>
    public interface IEnumUserDataSchemaWriter<T, TUserDataDecoration, TEnum> : IUserDataSchemaWriter<T, TUserDataDecoration>, IUserDataSelector<T>
        where TUserDataDecoration : Decoration.EnumUserDataFieldDecoration<TEnum>
        where TEnum : struct, IConvertible
    {
        /// <summary>
        /// Adds a label to the UserData Enum Field
        /// </summary>
        /// <param name="value"></param>
        /// <param name="name"></param>
        IEnumUserDataSchemaWriter<T, TUserDataDecoration, TEnum> Label(TEnum value, string name);
    }
}
