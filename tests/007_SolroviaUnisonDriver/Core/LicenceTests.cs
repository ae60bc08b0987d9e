using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Text;
using System.Xml;
using Solrovia.Licensing;
using Solrovia.Unison.Driver.Core.Licensing;
using Solrovia.Unison.Model.Entities;
using Solrovia.Unison.Model.Interfaces;
using Xunit;

namespace Tests.Driver.Core
{
    public class LicenceTests
    {
        /// <summary>An in-memory DbSet: queries run as LINQ to Objects.</summary>
        private class MemorySet<T> : DbSet<T>, IQueryable<T> where T : class
        {
            private readonly IQueryable<T> _rows;
            public MemorySet(params T[] rows) { _rows = rows.AsQueryable(); }
            Type IQueryable.ElementType => _rows.ElementType;
            Expression IQueryable.Expression => _rows.Expression;
            IQueryProvider IQueryable.Provider => _rows.Provider;
            IEnumerator<T> IEnumerable<T>.GetEnumerator() => _rows.GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => _rows.GetEnumerator();
        }

        /// <summary>A data context whose properties return the given sets.</summary>
        internal class ContextProxy : RealProxy
        {
            private readonly Dictionary<string, object> _sets;
            public ContextProxy(Dictionary<string, object> sets) : base(typeof(IUnisonDataContext)) { _sets = sets; }
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                _sets.TryGetValue(call.MethodName.Replace("get_", ""), out var value);
                return new ReturnMessage(value, null, 0, call.LogicalCallContext, call);
            }
        }

        private static byte[] UnsignedLicence()
        {
            var licence = new License(LicenseType.Normal) { CustomerName = "Test" };
            licence.ServerIDs.Add(new ComputerID { SignatureString = "any" });
            var text = new StringWriter();
            using (var writer = XmlWriter.Create(text))
                new DataContractSerializer(typeof(License)).WriteObject(writer, licence);
            return Encoding.UTF8.GetBytes(text.ToString());
        }

        [Fact]
        public void UnverifiedLicenceIsRefused()
        {
            var reservedType = new DeviceType { Pk = 1, DeviceTypeID = DeviceTypeIds.ReservedDeviceTypeId };
            var reservedDevice = new Device { Pk = 1, DeviceTypeFk = 1, DeviceType = reservedType };
            var context = (IUnisonDataContext)new ContextProxy(new Dictionary<string, object>
            {
                ["Devices"] = new MemorySet<Device>(reservedDevice),
                ["DeviceTypes"] = new MemorySet<DeviceType>(reservedType),
                ["DeviceTypeResources"] = new MemorySet<DeviceTypeResource>(
                    new DeviceTypeResource { DeviceType_fk = 1, Name = "License", FileData = UnsignedLicence() }),
            }).GetTransparentProxy();

            Assert.Equal(LicenseStatus.Invalid, context.GetCurrentLicense().Status);
            Assert.ThrowsAny<Exception>(() => context.ValidateLicenseLimitsAndComputerSign(Guid.NewGuid()));
        }
    }
}
