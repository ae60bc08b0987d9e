/*
 * Provides get-or-create helpers for node type, command and macro decoration repositories. Each
 * helper looks up an existing decoration, creates and adds one when the lookup yields nothing
 * suitable, and returns the result. The Type overloads build the closed generic decoration at run
 * time with MakeGenericType and Activator.CreateInstance.
 */
using System;
using System.Linq;
using Solrovia.Unison.Common.Decorations;
using Solrovia.Unison.Common.Schema.Decoration;

namespace Solrovia.Unison.Common.Schema
{
    internal static class TypeDecorationRepositoryExtensions
    {
        internal static NodeTypeDecoration<T> GetOrDefault<T>(this TypeDecorationRepository<NodeTypeDecoration> repo)
        {
            // The pattern fails both when nothing is stored and when the stored decoration is not
            // a NodeTypeDecoration<T>. In either case a new one is added.
            if ((repo.GetDecoration<T, NodeTypeDecoration>() is not NodeTypeDecoration<T> decoration))
            {
                decoration = new NodeTypeDecoration<T>();
                repo.Add(decoration);
            }

            return decoration;
        }

        internal static TypeDecoration<NodeTypeDecoration> GetOrDefault(this TypeDecorationRepository<NodeTypeDecoration> repo, Type nodeType)
        {
            if ((repo.GetDecorationsForType(nodeType).FirstOrDefault() is not { } decoration))
            {
                decoration = (TypeDecoration)Activator.CreateInstance(typeof(NodeTypeDecoration<>).MakeGenericType(nodeType));
                repo.Add(decoration);
            }

            return (TypeDecoration<NodeTypeDecoration>)decoration;
        }


        internal static CommandDecoration<T> GetOrDefault<T>(this TypeDecorationRepository<CommandDecoration> repo,
            bool autoRegisterProperties = true)
        {
            // autoRegisterProperties only affects a newly created decoration. An existing one is
            // returned as it is, whatever the flag.
            if ((repo.GetDecoration<T, CommandDecoration>() is not CommandDecoration<T> decoration))
            {
                decoration = new CommandDecoration<T>(autoRegisterProperties);
                repo.Add(decoration);
            }

            return decoration;
        }

        internal static TypeDecoration<CommandDecoration> GetOrDefault(this TypeDecorationRepository<CommandDecoration> 
            repo, Type command, bool autoRegisterProperties = true)
        {
            if ((repo.GetDecorationsForType(command).FirstOrDefault() is not { } decoration))
            {
                // Builds CommandDecoration<command> and passes the flag as its single constructor
                // argument. The final cast throws InvalidCastException if the resulting decoration
                // is not a TypeDecoration<CommandDecoration>.
                decoration =
                    (TypeDecoration) Activator.CreateInstance(typeof(CommandDecoration<>)
                        .MakeGenericType(command), new object[] {autoRegisterProperties});
                repo.Add(decoration);
            }

            return (TypeDecoration<CommandDecoration>) decoration;
        }

        internal static TypeDecoration<MacroDecoration> GetOrDefault(this TypeDecorationRepository<MacroDecoration> repo, Type macroNodeType)
        {
            if ((repo.GetDecoration<MacroDecoration>(macroNodeType)) is not { } decoration)
            {
                decoration = new TypeDecoration<MacroDecoration>(macroNodeType);
                repo.Add(decoration);
            }

            return decoration;
        }
    }
}
