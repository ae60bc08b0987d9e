/*
 * Exposes one DriverSchema for the reserved driver, built the first time it is read by handing a
 * ReservedSchemaBuilder and ReservedInformation to a DriverSchemaWriter. The Lazy wrapper runs the
 * build once, even under concurrent first reads, and every later read returns the same cached
 * instance.
 */
using Solrovia.Unison.Common.Schema;
using System;

namespace Solrovia.Unison.Common.Reserved
{
    public static class ReservedDriver
    {
        private static readonly Lazy<DriverSchema> _lazyConfiguration = new Lazy<DriverSchema>(() =>
        {
            ReservedSchemaBuilder builder = new ReservedSchemaBuilder();
            ReservedInformation driverInformation = new ReservedInformation();
            DriverSchemaWriter writer = new DriverSchemaWriter(builder, driverInformation, null);
            return writer.Build(false);
        });

        public static DriverSchema DriverSchema
        {
            get { return _lazyConfiguration.Value; }
        }
    }
}
