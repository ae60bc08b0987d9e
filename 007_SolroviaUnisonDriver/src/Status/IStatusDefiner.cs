namespace Solrovia.Unison.Driver.Status
{
    /// <summary>
    /// Status Definition
    /// Some status's are simple defenitions with a datatype such as that 
    /// gate.IsIntruderReady is a boolean status with a human readable name of
    /// "Gate Intruder ready". Other status's are more complex such as the 
    /// available rights structure of a card which is is actually a collection 
    /// of status's dependent upon that cards rights property.
    /// </summary>
    public interface IStatusDefiner
    {
        /// <summary>
        ///  Remove all defined status event records from the specified node
        /// </summary>
        void UndefineAll();
        /// <summary>
        /// Define and populate event status records for all of the node's Status
        /// properties that are decorated with DefineStatus attribute.
        /// If recursive mode is set all of the nodes children are also Defined recursively.
        /// </summary>
        void DefineAll(bool recursive=true);

    }
}
