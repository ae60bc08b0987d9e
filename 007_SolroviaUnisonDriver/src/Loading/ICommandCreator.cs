/*
 * Builds a command object from a persisted MethodCall and its parameter rows.
 */
using System.Collections.Generic;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Loading
{
    interface ICommandCreator
    {
        object CreateCommand(MethodCall theCommand, List<MethodCallParam> theMethodParams);
    }
}
