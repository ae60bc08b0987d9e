using System.Linq;
using Solrovia.Unison.Driver.Core;

namespace Solrovia.Unison.Driver.Status.Engine
{
    internal partial class StatusSetupProvider
    {
        /// <summary>
        /// Adds the term template's terms for each event of the node's type that the node has no
        /// term for yet.
        /// </summary>
        private void SetupTermsForNode(NodeEssence node)
        {
            using (var ctx = _factory.NewContext())
            {
                var configs = ctx.NodeTypeEvents
                    .Where(e => e.NodeType_fk == node.NodeTypePk && !e.IsDeleted)
                    .Select(e => e.Event_fk)
                    .ToList()
                    .Select(eventPk => _termTemplateLocator.Locate(eventPk, node.NodeTypePk))
                    .Where(c => c != null)
                    .ToList();
                if (configs.Count == 0) return;

                TermSetupExtensions.AddMissingTerms(ctx, node.Pk, configs);
                ctx.SaveChanges();
            }
        }
    }
}
