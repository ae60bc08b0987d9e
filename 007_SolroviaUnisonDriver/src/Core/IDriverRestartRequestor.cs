/*
 * Declares a single parameterless request to restart the driver.
 */
namespace Solrovia.Unison.Driver.Core
{
    interface IDriverRestartRequestor
    {
        void RequestRestart();
    }
}
