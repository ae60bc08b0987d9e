namespace Solrovia.Unison.Abstractions.Interfaces
{
    /// <summary>
    /// When defined, it is an acceptable user representation of 
    /// this Null / 0 parent won't be rendered in the Dev Studio
    /// as an expander. That is to say, it's expected that all groups 
    /// will be defined as e.g. 0 or Null. Don't define a User Data Group / Tab
    /// on a top level Group.
    /// </summary>
    public interface IUserDataTab
    {
        /// <summary>
        /// Tab row that does not extend IDatastoreEntity; SettingID serves as its key.
        /// </summary>
        int SettingID { get; set; }

        /// <summary>
        /// The index position in the Tab Collection
        /// </summary>
        int Index { get; set; }

        /// <summary>
        /// Display label for the tab.
        /// </summary>
        string Name { get; set; }
    }
}
