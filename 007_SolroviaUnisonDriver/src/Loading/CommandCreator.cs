/*
 * Builds a command object for a stored method call: it obtains an object from ActivateInstance for
 * the call's method key, fills its properties from the call's parameter rows, and gives
 * alarm-notifying commands the call's alarm key. Any exception along the way yields null instead
 * of propagating, so callers must test the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Common.Reserved.Command;
using Solrovia.Unison.Model.Entities;

namespace Solrovia.Unison.Driver.Loading
{
    class CommandCreator : UnisonTypeCreator, ICommandCreator
    {
        public CommandCreator(CommandTypeResolver typeResolver, IDriverLogger logger)
            : base(typeResolver, logger)
        {

        }

        public object CreateCommand(MethodCall theCommand, List<MethodCallParam> theMethodParams)
        {
            try
            {
                var dCommand = ActivateInstance(theCommand.MethodFk);

                // Each parameter row becomes a PropertyValue that carries its parameter
                // description key and the raw serialized text, ready for PopulateParameters to
                // match against the cached property entries.
                PopulateParameters(
                    dCommand,
                    theMethodParams.Select(np => new PropertyValue { ParamDescKey = np.MethodParamDesc_fk, SerializedValue = np.Value }).ToList());

                // Populate the command alarm properties

                if (dCommand is NotifyAlarmCommandBase)
                {
                    (dCommand as NotifyAlarmCommandBase).AlarmPk = theCommand.AlarmFk ?? -1;
                }

                // A NotifyAlarmCommandBase instance now holds the call's AlarmFk, or -1 when that
                // key is null.
                return dCommand;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
