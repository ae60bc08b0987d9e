/*
 * Receives validation failures as plain error message strings.
 */
namespace Solrovia.Unison.Common.Schema
{
    public interface IValidationReporter
    {
        void ReportError(string message);
    }
}
