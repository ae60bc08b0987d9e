/*
 * Method call query repository that also records a response, with an int status and a message, for
 * one method key.
 */
using System;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Model.Interfaces
{
    public interface IMethodCallRepository : IQueryRepository<MethodCall>, IDisposable
    {
        void RespondToMethodCall(int methodKey, int status, string message);
    }
}
