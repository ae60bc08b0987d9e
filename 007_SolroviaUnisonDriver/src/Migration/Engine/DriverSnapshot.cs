/*
 * Holds the rows of one driver type as read at a single moment and writes them to an XML file in
 * the logs folder. DumpToFile walks the rows as a tree: the driver type, then each driver with its
 * nodes, and each node with its node type, parameters (each with its description), data, relations
 * and references, followed by the profile access rows. WriteRow turns each row into one element
 * whose attributes are its non-null columns, and it can leave that element open so the caller's
 * next rows nest inside it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Solrovia.Unison.Common.FileSystem;
using Solrovia.Unison.Common.Logger;

namespace Solrovia.Unison.Driver.Migration.Engine
{
    /// <summary>
    /// The rows of a driver type as read at one moment (e.g. "before" and "after" an install).
    /// </summary>
    class DriverSnapshot
    {
        public string SnapshotName { get; set; }
        public DriverTypeRow DriverType { get; set; }
        public List<DriverRow> Drivers { get; set; }
        public List<ProfileAccessRow> ProfileAccess { get; set; }

        /// <summary>
        /// Writes the snapshot as XML into the logs folder, one element per row with its columns as
        /// attributes (null columns left out, values sanitised), and returns the file path.
        /// </summary>
        public string DumpToFile()
        {
            // The name has the DeviceTypeID column, the snapshot name and the local time to the
            // second, so dumps of one driver type and name taken in different seconds go to
            // separate files; the row indexer throws if DeviceTypeID is not a column.
            var fileName = $"DriverSnapshot_{DriverType["DeviceTypeID"]}_{SnapshotName}_{DateTime.Now:yyyyMMdd_HHmmss}.xml";
            var path = Path.Combine(UnisonFileSystem.GetLogsFolderPath(), fileName);

            using (var writer = XmlWriter.Create(path, new XmlWriterSettings { Indent = true }))
            {
                writer.WriteStartElement("DriverSnapshot");
                writer.WriteAttributeString("Name", SnapshotName ?? string.Empty);
                WriteRow(writer, "DriverType", DriverType);
                foreach (var driver in Drivers)
                {
                    // The Driver element is left open so its Node elements nest inside it; the
                    // WriteEndElement after the node loop closes it.
                    WriteRow(writer, "Driver", driver, false);
                    foreach (var node in driver.NodeRows)
                    {
                        WriteRow(writer, "Node", node, false);
                        WriteRow(writer, "NodeType", node.NodeType);
                        foreach (var param in node.NodeParams)
                        {
                            // The NodeParam element stays open so its NodeTypeParamDesc becomes a
                            // child, and the next WriteEndElement closes it.
                            WriteRow(writer, "NodeParam", param, false);
                            WriteRow(writer, "NodeTypeParamDesc", param.ParamDesc);
                            writer.WriteEndElement();
                        }
                        node.NodeData.ToList().ForEach(r => WriteRow(writer, "NodeData", r));
                        node.NodeRelations.ToList().ForEach(r => WriteRow(writer, "NodeRelation", r));
                        node.NodeReferences.ToList().ForEach(r => WriteRow(writer, "NodeReference", r));
                        // This closes the Node element, after its params, data, relations and
                        // references have been written inside it.
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                ProfileAccess.ForEach(r => WriteRow(writer, "ProfileAccess", r));
                writer.WriteEndElement();
            }

            SupervisorLog.Info($"Driver snapshot '{SnapshotName}' written to {path}", nameof(DumpToFile));
            return path;
        }

        private static void WriteRow(XmlWriter writer, string elementName, SnapshotRow row, bool close = true)
        {
            writer.WriteStartElement(elementName);
            // Null and DBNull columns get no attribute, so a missing attribute means a null
            // column; byte arrays go out as Base64, and other values use the invariant culture so
            // numbers read the same on any machine.
            foreach (var column in row.Values.Where(c => c.Value != null && c.Value != DBNull.Value))
            {
                var value = column.Value is byte[] bytes ? Convert.ToBase64String(bytes) : Convert.ToString(column.Value, CultureInfo.InvariantCulture);
                // EncodeLocalName escapes column names that are not valid XML names, so any column
                // can become an attribute.
                writer.WriteAttributeString(XmlConvert.EncodeLocalName(column.Key), value.SanitisedValue());
            }
            if (close) writer.WriteEndElement();
        }
    }
}
