/*
 * Gives an entity a settable IsDeleted flag, which IMarkDeleteRepository requires of its type
 * argument.
 */
using System;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IMarkDeleted
    {
        Boolean IsDeleted { get; set; }
    }
}
