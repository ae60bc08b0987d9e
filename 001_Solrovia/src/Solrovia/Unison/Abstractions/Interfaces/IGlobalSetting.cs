/*
 * One global setting: an enum setting ID and a string value.
 */
namespace Solrovia.Unison.Abstractions.Interfaces
{
    using Solrovia.Unison.Abstractions.Enums;

    public interface IGlobalSetting : IDatastoreEntity
    {
        GlobalSettingID SettingID { get; set; }

        string Value { get; set; }
    }
}
