/*
 * Numbers two permissions that enable buttons on a method property page, from 0.
 */
namespace Solrovia.Unison.Abstractions.Client
{
    public enum ViewMethodPPagePermission
    {
        EnableSelectMethodButton = 0,
        EnableShowNodeListButton = 1
    }
}
