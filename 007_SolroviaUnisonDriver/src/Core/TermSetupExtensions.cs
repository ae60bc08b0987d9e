using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Core
{
    /// <summary>
    /// Gives a node the alarm terms of its device's term template: one term per configured event
    /// of the node's type. Terms the node already has are kept as they are.
    /// </summary>
    internal static class TermSetupExtensions
    {
        public static void SetNodeEventConfigFromTemplate(this Model.Entities.Node node, IUnisonDataContext context)
        {
            var termTemplateFk = context.Devices.Where(d => d.Pk == node.DeviceFk).Select(d => d.TermTemplateFk).FirstOrDefault();
            if (termTemplateFk == null) return;

            var configs = context.TermTemplateConfigs
                .Where(c => !c.IsDeleted && c.TermTemplate_fk == termTemplateFk && c.NodeType_fk == node.NodeTypeFk)
                .ToList();
            AddMissingTerms(context, node.Pk, configs);
        }

        /// <summary>
        /// Adds the terms to the context only; the caller saves.
        /// </summary>
        internal static void AddMissingTerms(IUnisonDataContext context, int nodePk, IEnumerable<TermTemplateConfig> configs)
        {
            var existingEvents = context.Terms.Where(t => t.NodeFk == nodePk && !t.IsDeleted).Select(t => t.EventFk).ToList();
            foreach (var config in configs.Where(c => !existingEvents.Contains(c.Event_fk)))
            {
                context.Terms.Add(new Term
                {
                    NodeFk = nodePk,
                    EventFk = config.Event_fk,
                    AlarmTypeFk = config.AlarmType_fk,
                    Constant = config.Constant,
                    Comparator = config.Comparator,
                    Priority = config.Priority,
                    IncDelay = config.IncDelay,
                    DecDelay = config.DecDelay,
                    Log = config.Log,
                    ShowInGraphics = config.ShowInGraphics,
                    ShowInMap = config.ShowInMap,
                    SymbolID = config.SymbolID
                });
                existingEvents.Add(config.Event_fk);
            }
        }
    }
}
