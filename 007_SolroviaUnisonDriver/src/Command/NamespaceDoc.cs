namespace Solrovia.Unison.Driver.Command
{
    /// <summary>
    /// Contains logic to process and execute commands sent from a unison client
    /// </summary>
    class NamespaceDoc
    {
    }
}
