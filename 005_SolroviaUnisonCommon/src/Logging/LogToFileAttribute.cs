/*
 * Declares an empty internal attribute that can be used as a marker on any target.
 */
using System;

namespace Solrovia.Unison.Common.Logging
{
    internal class LogToFileAttribute : Attribute
    {
    }
}
