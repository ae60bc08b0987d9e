using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.Entity.Infrastructure;
using System.Data.Entity.Infrastructure.DependencyResolution;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Solrovia.Unison.Data;
using Solrovia.Unison.Data.Context;
using Solrovia.Unison.Model.Entities;
using Xunit;

namespace Tests.Data
{
    /// <summary>
    /// The EF model of the main database, built for SqlClient on a connection string to this
    /// machine that is never opened (the provider manifest token is given, not read from a server).
    /// </summary>
    public class UnisonDataContextTests
    {
        private const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=Unison;Integrated Security=True";

        private class FixedManifestToken : IManifestTokenResolver
        {
            public string ResolveManifestToken(DbConnection connection) => "2012";
        }

        /// <summary>
        /// EF takes its configuration once a process, from whichever test uses it first
        /// (DriverContainerTests may come before this class), so the resolver goes in as the test
        /// assembly loads.
        /// </summary>
        [ModuleInitializer]
        internal static void AddFixedManifestToken()
        {
            DbConfiguration.Loaded += (s, e) => e.AddDependencyResolver(new SingletonDependencyResolver<IManifestTokenResolver>(new FixedManifestToken()), true);
        }

        [Fact]
        public void ModelBindsEveryEntityAndRelationAndGivesSoftDeleteTableNames()
        {
            using (var context = (UnisonDataContext)new UnisonDataContextFactory(ConnectionString, "Tests").NewContext())
            {
                var store = ((IObjectContextAdapter)context).ObjectContext.MetadataWorkspace
                    .GetItemCollection(DataSpace.SSpace).GetItems<EntityContainer>().Single();
                var dbSets = typeof(UnisonDataContext).GetProperties().Count(p => p.PropertyType.IsGenericType && p.PropertyType.GetGenericTypeDefinition() == typeof(DbSet<>));

                Assert.Equal(dbSets, store.BaseEntitySets.OfType<EntitySet>().Count());
                // A navigation without its mapped foreign key would get an invented "<Nav>_Pk" column.
                Assert.DoesNotContain(store.BaseEntitySets.OfType<EntitySet>().SelectMany(s => s.ElementType.Properties), p => p.Name.EndsWith("_Pk"));

                var getTableName = typeof(UnisonDataContext).GetMethod("GetTableName", BindingFlags.Instance | BindingFlags.NonPublic);
                Assert.Equal("[dbo].[NodeParam]", getTableName.Invoke(context, new object[] { typeof(NodeParam) }));
                var proxy = context.Set<Node>().Create();
                Assert.NotEqual(typeof(Node), proxy.GetType());
                Assert.Equal("[dbo].[Node]", getTableName.Invoke(context, new object[] { proxy.GetType() }));

                // An operator step with no method call, alarm action, auto action or state text is a valid row.
                Assert.True(context.Entry(new AlarmDetailLog { OperatorName = "op", ActionName = "Ack", SourceIP = "10.0.0.1" }).GetValidationResult().IsValid);
            }
        }

        [Fact]
        public void FactoryOnConnectionStringTagsTheApplicationAndSetsTheTimeout()
        {
            var factory = new UnisonDataContextFactory(ConnectionString, "Driver (Site1)") { CommandTimeout = 60 };
            using (var context = factory.NewContext())
            {
                var connection = new SqlConnectionStringBuilder(((DbContext)context).Database.Connection.ConnectionString);
                Assert.Equal("127.0.0.1", connection.DataSource);
                Assert.Equal("Driver (Site1)", connection.ApplicationName);
                Assert.Equal(60, context.CommandTimeout);
                Assert.False(UnisonDataConfiguration.UsingTransaction);
            }
        }

        [Fact]
        public void FactoryOnSharedConnectionUsesItWithoutRetriesUntilDisposed()
        {
            using (var connection = new SqlConnection(ConnectionString))
            {
                var context = new UnisonDataContextFactory(connection, null).NewContext();
                Assert.Same(connection, ((DbContext)context).Database.Connection);
                Assert.True(UnisonDataConfiguration.UsingTransaction);

                context.Dispose();
                Assert.False(UnisonDataConfiguration.UsingTransaction);
                Assert.Equal(ConnectionString, connection.ConnectionString);
            }
        }
    }
}

namespace System.Runtime.CompilerServices
{
    /// <summary>The compiler's mark of a module initializer, which net48 does not define.</summary>
    [AttributeUsage(AttributeTargets.Method, Inherited = false)]
    internal sealed class ModuleInitializerAttribute : Attribute { }
}
