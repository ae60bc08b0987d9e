/*
 * A generate failure that also exposes the configuration class as a Type.
 */
using System;

namespace Solrovia.Unison.Driver.Node.Generate
{
    public interface INodeTypeGenerateFailure : IGenerateFailure
    {
        Type ConfigurationClass { get; }
    }
}
