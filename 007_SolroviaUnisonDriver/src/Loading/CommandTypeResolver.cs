/*
 * Fills the resolver's type and property caches for one driver schema from the database. A first
 * pass maps each non-deleted method of the schema's device type to the .NET type whose command
 * decoration has the same command id, and logs and skips methods with no match. A second pass,
 * over the mapped methods only, pairs each decorated property with the non-deleted parameter
 * description whose DescID equals the property's PropertyId, and registers it with its serializer,
 * deserializer and default value. The resolver returns itself so the call can be chained.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Schema;
using Solrovia.Unison.Common.Schema.Decoration;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;

namespace Solrovia.Unison.Driver.Loading
{
    // Data about a command deployment
    class CommandTypeResolver : UnisonTypeResolver
    {
        public CommandTypeResolver InitialiseCache(IUnisonDataContextFactory dataDataContext, DriverSchema configuration)
        {
            using(var dbContext = dataDataContext.NewContext())
            {
                List<Method> commands = dbContext.Methods.Where(m => m.DeviceType.DeviceTypeID == configuration.Id && !m.IsDeleted).ToList();

                List<int> commandPkList = new List<int>();

                // Add the command type against its pk
                foreach (Method method in commands)
                {
                    Type commandType = configuration.CommandRepository.Decorations.Where(d => d.Decoration.CommandId == method.MethodID).Select(d => d.DecoratedType).FirstOrDefault();

                    if (commandType == null)
                    {
                        SupervisorLog.Error("Can not locate configuration details for Command <" + method.Name + "> (pk: " + method.Pk + ")", "InitialiseCache");
                        continue;
                    }

                    AddTypeEntry(method.Pk, commandType);
                    commandPkList.Add(method.Pk);
                }

                // Looping over commandPkList rather than commands means a method whose type was
                // not found never reaches ResolveTypeFromKey.
                foreach(int methodPk in commandPkList)
                {
                    Type type = ResolveTypeFromKey(methodPk);

                    List<MethodParamDesc> allParams = commands.SelectMany(method => method.MethodParamDescs).Where(p => p.Method_fk == methodPk && !p.IsDeleted).ToList();

                    var typeDecoration = configuration.CommandRepository.Decorations.FirstOrDefault(d => d.DecoratedType == type);

                    // The decoration is found by the type registered in the first pass, so it is
                    // the same decoration that type came from.
                    var propertyNames = typeDecoration.PropertyNames();

                    foreach (var propertyName in propertyNames)
                    {
                        // Add this property detail
                        var propertyDetailsRepo = (CommandPropertyDecorationRepository)typeDecoration.Property(propertyName);

                        var paramdesc = allParams.FirstOrDefault(p => p.DescID == propertyDetailsRepo.MainDecoration.PropertyId);

                        if (paramdesc == null)
                        {
                            SupervisorLog.Error("Can not locate Command Param Desc for Property <" + propertyDetailsRepo.MainDecoration.Name + "> (Id: " + propertyDetailsRepo.MainDecoration.PropertyId + ")", "InitialiseCache");
                            continue;
                        }

                        // The property is registered under both the method pk and the parameter
                        // description pk, and the decoration's PropertyId is passed as the last
                        // argument.
                        AddPropertyEntry(methodPk, paramdesc.Pk, propertyDetailsRepo.MainDecoration.Property, propertyDetailsRepo.MainDecoration.Deserialize, propertyDetailsRepo.MainDecoration.Serialize, propertyDetailsRepo.MainDecoration.DefaultValue, null, null, null, propertyDetailsRepo.MainDecoration.PropertyId);
                    }
                }
            }
            return this;
        }
    }
}
