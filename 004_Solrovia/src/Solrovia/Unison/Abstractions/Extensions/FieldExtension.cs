namespace Solrovia.Unison.Abstractions.Extensions
{
    /// <summary>
    /// Field helpers of the term tables; the term entities import it under the alias F.
    /// </summary>
    public static class FieldExtension
    {
    }
}
