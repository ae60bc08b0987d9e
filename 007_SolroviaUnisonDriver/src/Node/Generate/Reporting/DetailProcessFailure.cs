/*
 * Failure message prefixed with the node key when NodePk has a value, else unnumbered.
 */
namespace Solrovia.Unison.Driver.Node.Generate.Reporting
{
    internal class DetailProcessFailure : GenerateFailure
    {
        public override string Message => NodePk.HasValue 
            ? "DetailProcessFailure for node #" + NodePk.Value + ": " + FullErrorMessage
            : "DetailProcessFailure: " + FullErrorMessage;
    }
}
