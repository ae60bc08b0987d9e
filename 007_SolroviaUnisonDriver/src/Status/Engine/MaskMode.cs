/*
 * Three mask modes, Default, All and Custom, numbered from 1.
 */
namespace Solrovia.Unison.Driver.Status.Engine
{
    internal enum MaskMode
    {
        Default = 1,
        All = 2,
        Custom = 3
    }
}
