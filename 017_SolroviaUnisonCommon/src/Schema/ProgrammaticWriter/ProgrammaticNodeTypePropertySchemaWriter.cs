/*
 * Wraps a node type property's decoration repository, exposing its main decoration and letting
 * callers attach node, schedule or card profile relations. Each Set method asks the repository to
 * set up the relation and then reads that relation back from it. The returned decoration is
 * therefore the one the repository now holds.
 */
using System;
using System.Reflection;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Common.Schema.ProgrammaticWriter;

namespace Solrovia.Unison.Common.Schema.ProgrammaticWriter
{
    internal class ProgrammaticNodeTypePropertySchemaWriter : INodeTypePropertySchemaWriter
    {
        private readonly NodeTypePropertyDecorationRepository _repo;

        public ProgrammaticNodeTypePropertySchemaWriter(NodeTypePropertyDecorationRepository repo)
        {
            _repo = repo;
        }

        public PropertyInfo Property => _repo.MainDecoration.Property;

        public IUnisonPropertyDecoration Details => _repo.MainDecoration;

        public INodeRelationDecoration SetRelation(Type targetType, PropertyInfo targetProperty, int parentLevel)
        {
            _repo.SetNodeRelationFor(targetType, targetProperty, parentLevel);
            return _repo.NodeRelation;
        }

        public IScheduleRelationDecoration SetScheduleRelation(Type targetType)
        {
            // Delegates by FullName, so passing typeof(A.Foo) is the same as passing "A.Foo".
            return SetScheduleRelation(targetType.FullName);
        }

        public IScheduleRelationDecoration SetScheduleRelation(string targetTypeName)
        {
            _repo.SetScheduleRelationFor(targetTypeName);
            return _repo.ScheduleRelation;
        }

        public ICardProfileRelationDecoration SetCardProfileRelation()
        {
            _repo.SetCardProfileRelation();
            return _repo.CardProfileRelation;
        }
    }
}
