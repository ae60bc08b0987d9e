/*
 * Builds the SSMS driver schema with validation on and checks its identity along with selected
 * node, command and status decorations and links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solrovia.Unison.Abstractions.Enums;
using Solrovia.Unison.Common.Schema;
using SSMS.Schema;
using SSMS.Schema.Commands;
using SSMS.Schema.Nodes;
using SSMS.Schema.Statuses;
using Xunit;

namespace Tests.SsmsSchema
{
    public class SsmsSchemaTests
    {
        [Fact]
        public void SsmsSchemaBuildsAndValidates()
        {
            var errors = new List<string>();
            // Each validation error the reporter raises is added to the list, so an empty list
            // means the schema built cleanly.
            var reporter = new ValidationReporter { ReportErrorAction = errors.Add };

            DriverSchema schema = new DriverSchemaWriter(new SSMSDriverSchemaBuilder(), new SsmsDriverInformation(), reporter).Build(true);

            Assert.Empty(errors);
            Assert.Equal(new Guid("c1a7befb-e486-483e-b601-486c8ffa0c2e"), schema.Id);
            Assert.Equal("SSMS", schema.Name);

            // Single fails if SsmsServer is decorated zero times or more than once.
            var server = schema.NodeTypeRepository.Decorations.Single(d => d.DecoratedType == typeof(SsmsServer)).Decoration;
            Assert.True(server.IsRoot);
            Assert.Equal("SSMS", server.Name);
            Assert.NotNull(server.Icon);

            var reader = schema.NodeTypeRepository.Decorations.Single(d => d.DecoratedType == typeof(Reader)).Decoration;
            Assert.Equal("Reader", reader.Name);
            Assert.Equal(NodeTypeCategory.CardReader, reader.Category);
            // Links are checked by type pairs, so the command and status names need not be known
            // here.
            Assert.Contains(schema.CommandLinkRepository, l => l.NodeType == typeof(SsmsServer) && l.CommandType == typeof(ImportSsmsDevices));
            Assert.Contains(schema.StatusLinkRepository, l => l.NodeType == typeof(Reader) && l.StatusPropertyInfo.DeclaringType == typeof(ReaderStatuses));

            var import = schema.CommandRepository.Decorations.Single(d => d.DecoratedType == typeof(ImportSsmsDevices)).Decoration;
            Assert.Equal("Import SSM devices", import.Name);
            var configurationFailure = schema.StatusRepository.Decorations.Single(d => d.PropertyInfo.Name == nameof(SsmsServerStatuses.ConfigurationFailure)).Decoration;
            Assert.Equal("Configuration Failure", configurationFailure.Name);
            // The ConfigurationFailure status is expected to be linked to a configuration-type
            // alarm.
            Assert.Equal(GlobalAlarmType.Configuration, schema.StatusLinkRepository.Single(l => l.StatusPropertyInfo.Name == nameof(SsmsServerStatuses.ConfigurationFailure)).Alarm);
        }
    }
}
