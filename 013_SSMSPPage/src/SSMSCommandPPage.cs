/*
 * Fills a combo box with command details parsed from XML and binds it to a property, converting
 * between a selected command and its XML form. UpdateCombo must run before a selection is
 * converted back, because StringToCommandXml looks the selection up in the commands UpdateCombo
 * stored. When the XML yields no commands, a placeholder entry with id -1 is listed, and
 * validation reports that entry's description.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using DevExpress.XtraEditors;
using SSMS.PPage.Properties;
using SSMS.Schema;
using SSMS.Schema.Commands;
using Solrovia.Unison.Client.PropertyPage;

namespace SSMS.PPage;

public class SSMSCommandPPage<T> : CommandPPage<T>
{
    /// <summary>
    /// Commands from the latest UpdateCombo call; null before the first call.
    /// </summary>
    private SsmsCommandDetail[] _commands;

    internal void UpdateCombo(string xml, ComboBoxEdit cbe)
    {
        _commands = SsmsCommandDetail.DeserializeCommands(xml);

        var items = cbe.Properties.Items;

        // The batch update is closed in finally so the list leaves update mode even if adding
        // items throws.
        items.BeginUpdate();
        try
        {
            items.Clear();
            if (_commands.Any())
            {
                foreach (var c in _commands)
                {
                    items.Add(c);
                }
            }
            else
            {
                // The placeholder's CommandId of -1 is what ValidateCommands checks for.
                items.Add(new SsmsCommandDetail { CommandId = -1, CommandDescription = Resources.NoCommands });
            }
        }
        finally
        {
            items.EndUpdate();
        }
        // Leaves nothing selected after the list is refilled.
        cbe.SelectedIndex = -1;
    }

    public void BindCommand(ComboBoxEdit control, System.Linq.Expressions.Expression<Func<T, object>> propertyExpression)
    {
        Bind(control, propertyExpression, StringToCommandXml, CommandXmlToString);

        OnValidate = () => ValidateCommands(control);
    }

    private string ValidateCommands(ComboBoxEdit control)
    {
        // Only a list holding just the -1 placeholder is invalid; an empty string means the value
        // passes.
        if (control.Properties.Items.Count == 1)
        {
            if (control.Properties.Items[0] is SsmsCommandDetail item && item.CommandId == -1)
            {
                return item.CommandDescription;
            }
        }

        return "";
    }

    public object CommandXmlToString(object ssmsCommand)
    {
        if (ssmsCommand == null || ssmsCommand.ToString() == string.Empty)
        {
            return ssmsCommand;
        }

        // A value that is not a SsmsCommandDetail falls through the cast failure and is returned
        // unchanged.
        try
        {
            return ((SsmsCommandDetail)ssmsCommand).CommandDescription;
        }
        catch (InvalidCastException)
        {
        }

        return ssmsCommand;
    }

    public object StringToCommandXml(object ssmsCommand)
    {
        if (ssmsCommand == null || ssmsCommand.ToString() == string.Empty)
        {
            return ssmsCommand;
        }

        // Matches by CommandCode rather than by reference, so an unknown code gives an empty
        // string.
        var commandDetail = _commands.FirstOrDefault(c => c.CommandCode == ((SsmsCommandDetail)ssmsCommand).CommandCode);

        if (commandDetail != null)
        {
            var doc = new XmlDocument();
            var serializer = XmlSerializerTypeCache.GetXMLSerializer(typeof(SsmsCommandDetail));

            using (var ms = new MemoryStream())
            {
                try
                {
                    serializer.Serialize(ms, commandDetail);

                    // Rewinds the stream so the document loads from the start of the serialized
                    // XML.
                    ms.Position = 0;

                    doc.Load(ms);

                    return doc.InnerXml;
                }
                catch
                {
                    return string.Empty;
                }
            }
        }

        return string.Empty;
    }
}
