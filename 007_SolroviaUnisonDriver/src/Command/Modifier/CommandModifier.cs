/*
 * Records new values for a stored command's properties and writes them as MethodCallParam rows.
 * The Set overloads and SetCommandDetails only put values into an in-memory map; nothing touches
 * the database until Commit. Commit loads the non-deleted method call and resolves its command
 * type from MethodFk. It matches each recorded property by name against that type's described
 * properties, serializes the value and updates or inserts the parameter row, then saves once.
 * CommandModifierFactory creates a fresh modifier for each method call key, so recorded values are
 * never shared between modifiers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver.Loading;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Command.Modifier
{

    internal class CommandModifier : ICommandModifier
    {
        /// <summary>
        /// Setting the same key again overwrites the earlier entry, so the last value set is the
        /// one committed.
        /// </summary>
        private readonly Dictionary<PropertyInfo, object?> _propertyData = new Dictionary<PropertyInfo, object?>();
        private readonly IUnisonDataContextFactory _dataContextFactory;
        
        private readonly IUnisonTypeResolver _resolver;

        public int MethodCallPk { get; }
        internal CommandModifier(int methodCallPk, IUnisonDataContextFactory dataContextFactory, IUnisonTypeResolver commandResolver)
        {
            MethodCallPk = methodCallPk;
            _dataContextFactory = dataContextFactory;
            _resolver = commandResolver;
        }

        private void CaptureDetail(PropertyInfo pInfo, object? value)
        {
            var basePInfo = pInfo.ToBasePropertyInfo();
            _propertyData[basePInfo] = value;
        }

        public ICommandModifier SetCommandDetails(object commandDetails)
        {
            if(commandDetails == null) return this;
            // Only public instance properties that can be both read and written are copied, null
            // values included; read-only or write-only properties are skipped.
            var props = commandDetails.GetType().GetProperties(BindingFlags.Instance| BindingFlags.Public).Where(p => p.CanRead && p.CanWrite);
            foreach (var prop in props)
            {
                CaptureDetail(prop, prop.GetValue(commandDetails));
            }

            return this;
        }

        /// <summary>
        /// The typed Set overloads differ only in value type and all end in CaptureDetail, so
        /// mixing them for one property keeps whichever was called last.
        /// </summary>
        public ICommandModifier Set<T>(Expression<Func<T, int>> prop, int value)
        {
            // This unboxes the property info we need to find the property on the command
            var pInfo = PropertyHelper.FindProperty(prop);
            CaptureDetail(pInfo, value);
            return this;
        }

        public ICommandModifier Set<T>(Expression<Func<T, string>> prop, string value)
        {
            // This unboxes the property info we need to find the property on the command
            var pInfo = PropertyHelper.FindProperty(prop);
            CaptureDetail(pInfo, value);
            return this;
        }

        public ICommandModifier Set<T>(Expression<Func<T, bool>> prop, bool value)
        {
            // This unboxes the property info we need to find the property on the command
            var pInfo = PropertyHelper.FindProperty(prop);
            CaptureDetail(pInfo, value);
            return this;
        }

        public ICommandModifier Set<T>(Expression<Func<T, DateTime>> prop, DateTime value)
        {
            // This unboxes the property info we need to find the property on the command
            var pInfo = PropertyHelper.FindProperty(prop);
            CaptureDetail(pInfo, value);
            return this;
        }

        public ICommandModifier SetObject<T>(Expression<Func<T, object>> prop, object value)
        {
            // This unboxes the property info we need to find the property on the command
            var pInfo = PropertyHelper.FindProperty(prop);
            CaptureDetail(pInfo, value);
            return this;
        }

        public void Commit()
        {
            // With nothing recorded, Commit returns without opening a data context.
            if(_propertyData.Any() == false) return;
            using (var ctx = _dataContextFactory.NewContext())
            {
                // A soft-deleted call is treated the same as a missing one, and nothing is
                // written.
                var mcCall = ctx.MethodCalls.FirstOrDefault(mc => mc.Pk == MethodCallPk && mc.IsDeleted == false);
                if (mcCall == null)
                {
                    SupervisorLog.Warning($"CommandModifier - Can not locate Command call <{MethodCallPk}> - ignoring commit request", nameof(Commit));
                    return;
                }

                var cType = _resolver.ResolveTypeFromKey(mcCall.MethodFk);
                // Without a resolved command type, the stored properties cannot be matched, so the
                // whole commit is skipped.
                if (cType == null)
                {
                    SupervisorLog.Warning($"CommandModifier - Can not locate type for Command call <{MethodCallPk}> - ignoring commit request", nameof(Commit));
                    return;
                }

                var propertyInfos = _resolver.PropertyDescriptionInfosForType(cType);
                // Materialised once because it is searched again for every recorded entry.
                var pInfos = propertyInfos as IList<PropertyInfo> ?? propertyInfos.ToList();
                // Rows added in this commit are not yet visible to queries, so they are kept here.
                var addedParams = new Dictionary<PropertyInfo, MethodCallParam>();

                foreach (var entry in _propertyData)
                {
                    var pInfo = entry.Key;
                    var v = entry.Value;
                    // The match uses the property name only, so a property from another type with
                    // the same name still maps onto this command's property.
                    var cPInfo = pInfos.FirstOrDefault(p => p.Name == pInfo.Name);
                    if (cPInfo == null)
                    {
                        SupervisorLog.Warning($"CommandModifier - Can not resolve property <{pInfo.FullName()}> for Command <{mcCall.Pk}> - not setting value {v}", nameof(Commit));
                        continue;
                    }
                    var serializer = _resolver.ResolvePropertySerialserFromPropertyInfo(cPInfo);
                    var paramDescKey = _resolver.ResolveKeyFromPropertyInfo(cPInfo);

                    // An existing non-deleted row for this call and parameter description is
                    // updated in place.
                    var mcParam = ctx.MethodCallParams.FirstOrDefault(cp => cp.MethodCall_fk == MethodCallPk && cp.MethodParamDesc_fk == paramDescKey!.Value && cp.IsDeleted == false);
                    // When the query finds no row, a row already added earlier in this commit is
                    // reused through the out variable; only if neither exists is a new row
                    // created.
                    if (mcParam == null && !addedParams.TryGetValue(cPInfo, out mcParam))
                    {
                        mcParam = new MethodCallParam() { MethodCall_fk = MethodCallPk, MethodParamDesc_fk = paramDescKey!.Value };
                        ctx.MethodCallParams.Add(mcParam);
                        addedParams[cPInfo] = mcParam;
                    }

                    // The serializer chosen for the command's own property produces the stored
                    // form, not the type of the recorded value.
                    var value = serializer(v);
                    mcParam.Value = value;
                }

                // All recorded values, new rows included, are saved in a single call at the end.
                ctx.SaveChanges();
            }
        }
    }

    internal class CommandModifierFactory
    {
        private readonly IUnisonDataContextFactory _dcf;
        private readonly CommandTypeResolver _resolver;

        public CommandModifierFactory(IUnisonDataContextFactory dataContextFactory, CommandTypeResolver resolver)
        {
            _dcf = dataContextFactory;
            _resolver = resolver;
        }

        public ICommandModifier ModifierFor(int methodCallPk)
        {
            // Each call returns a new modifier with an empty map for the given method call key.
            return new CommandModifier(methodCallPk, _dcf, _resolver);
        }
    }
}
