/*
 * Stands up an in-process SSMS driver environment for tests, with no real server behind it.
 * Fake<T> turns any interface into a RealProxy whose calls all go to one lambda. SsmsHarness uses
 * such fakes to build the dependency resolver and DriverContext.Current around a one-root node
 * snapshot. FakeSsmsHost is a WCF service that accepts every SOAP action on a free loopback port,
 * stores each request body and answers from per-operation reply queues. Service() points an
 * SsmsWebService at that host. A harness must be disposed so DriverContext.Current is cleared
 * before the next test sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Xml;
using Solrovia.Unison.Common.Dependency;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using Solrovia.Unison.Driver.Node;
using Solrovia.Unison.Driver.Node.Snapshot;
using Solrovia.Unison.Driver.Status;
using Ssms.Driver.Support.SMSHost;
using SSMS.Driver.Protocol;

namespace Tests.Ssms
{
    /// <summary>
    /// A fake of any interface: every call goes to the handler; value types default when it returns null.
    /// </summary>
    internal class Fake<T> : RealProxy where T : class
    {
        /// <summary>
        /// Receives the called method and its argument array and returns the raw result, which
        /// Invoke then adjusts to the method's return type.
        /// </summary>
        private readonly Func<MethodInfo, object[], object> _handler;

        private Fake(Func<MethodInfo, object[], object> handler) : base(typeof(T)) { _handler = handler; }

        /// <summary>
        /// The transparent proxy can be cast to T because the base constructor was given typeof(T).
        /// </summary>
        public static T Of(Func<MethodInfo, object[], object> handler) => (T)new Fake<T>(handler).GetTransparentProxy();

        public override IMessage Invoke(IMessage msg)
        {
            // Every call through the proxy arrives as a method-call message, so the cast cannot
            // meet another message kind here.
            var call = (IMethodCallMessage)msg;
            var method = (MethodInfo)call.MethodBase;
            var result = _handler(method, call.Args);
            // Whatever the handler returns is dropped for void methods, so handlers can answer
            // with assignment expressions, as the status writer does.
            if (method.ReturnType == typeof(void))
                result = null;
            else if (result == null && method.ReturnType.IsValueType)
                result = Activator.CreateInstance(method.ReturnType);
            // No out arguments are passed back, so faked methods with out or ref parameters leave
            // them unchanged.
            return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
        }
    }

    /// <summary>
    /// DriverContext.Current for one server node and its devices: logs go nowhere, status writes
    /// are recorded as "Method Property=value", node data and context items are dictionaries.
    /// </summary>
    internal sealed class SsmsHarness : IDisposable
    {
        public readonly Dictionary<string, object> Items = new Dictionary<string, object>();
        public readonly Dictionary<string, string> NodeData = new Dictionary<string, string>();
        public readonly List<string> StatusWrites = new List<string>();
        public readonly Dictionary<Type, object> Services;
        public readonly UnisonNode Root;

        public SsmsHarness(object server, params UnisonNode[] devices)
        {
            // The server node always gets pk 1 and device key 0. Devices passed in should use
            // other pks, since they share one snapshot with it.
            Root = Node(server, 1, 0);
            // The snapshot lists the root first, then the devices in the order given.
            var snapshot = new NodeSnapshot(Root, new[] { Root }.Concat(devices), 1);
            var services = Services = new Dictionary<Type, object>
            {
                [typeof(ILogger)] = Fake<ILogger>.Of((m, a) => Fake<ILogChannel>.Of((c, ca) => null)),
                [typeof(INodeSnapshotProvider)] = Fake<INodeSnapshotProvider>.Of((m, a) => snapshot),
                [typeof(INodeDataProviderFactory)] = Fake<INodeDataProviderFactory>.Of((m, a) => Fake<INodeDataProvider>.Of((d, da) =>
                    d.Name == "Set" ? NodeData[(string)da[0]] = (string)da[1] : NodeData.TryGetValue((string)da[0], out var v) ? v : null)),
                [typeof(IStatusWriterFactory)] = Fake<IStatusWriterFactory>.Of((m, a) => Fake<IStatusWriter>.Of((w, wa) =>
                {
                    // A status property is recorded by its name and other first arguments by
                    // ToString. For example, a method Write called with property X and value 3
                    // records "Write X=3".
                    StatusWrites.Add(w.Name + " " + ((wa[0] as PropertyInfo)?.Name ?? wa[0]?.ToString()) + "=" + (wa.Length > 1 ? wa[1] : null));
                    return null;
                })),
            };
            // Resolve answers with the service registered for its return type and throws
            // KeyNotFoundException for any other type. Any other resolver call is answered as a
            // generic query: whether its first type argument is registered.
            var resolver = Fake<IDependencyResolver>.Of((m, a) => m.Name == "Resolve" ? services[m.ReturnType] : (object)services.ContainsKey(m.GetGenericArguments()[0]));
            // Only the container and the string indexer are handled, with indexer items kept in
            // Items. Every other member of the context returns null or a default value.
            DriverContext.Current = Fake<IDriverContext>.Of((m, a) =>
                m.Name == "get_Container" ? resolver
                : m.Name == "set_Item" ? Items[(string)a[0]] = a[1]
                : m.Name == "get_Item" ? (Items.TryGetValue((string)a[0], out var item) ? item : null)
                : null);
        }

        public static UnisonNode Node<T>(T data, int pk, int deviceFk)
        {
            // Every node gets the same tree path and version 1, and its name is "n" followed by
            // its pk, for example "n3" for pk 3.
            return new UnisonNode<T>(data) { Pk = pk, Name = "n" + pk, TreePath = "/1/", Version = 1, CreateVersion = 1, Enabled = true, DeviceFk = deviceFk };
        }

        public void Dispose() => DriverContext.Current = null;
    }

    /// <summary>
    /// Stands in for the SSMS host's web service on this machine: records each request body and
    /// answers each operation with the next queued result (an empty response when none is queued).
    /// </summary>
    [ServiceContract]
    public interface IAnyOperation
    {
        /// <summary>
        /// Action "*" routes every incoming SOAP action to Process, so one method can stand in for
        /// all host operations.
        /// </summary>
        [OperationContract(Action = "*", ReplyAction = "*")]
        Message Process(Message request);
    }

    /// <summary>
    /// One service instance (this object) handles all requests, one at a time, so Requests and the
    /// reply queues are not touched concurrently by WCF.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Single)]
    public sealed class FakeSsmsHost : IAnyOperation, IDisposable
    {
        private const string Ns = "http://tempuri.org/";
        private readonly ServiceHost _host;
        public readonly string Url;
        /// <summary>
        /// Replies are queued per operation name, the last segment of the SOAP action. Each request
        /// takes one reply off the front of its queue.
        /// </summary>
        public readonly Dictionary<string, Queue<object>> Replies = new Dictionary<string, Queue<object>>();
        public readonly List<(string Operation, XmlElement Body)> Requests = new List<(string, XmlElement)>();

        public FakeSsmsHost()
        {
            // Binding to port 0 makes the system pick a free port. The listener is stopped again
            // so the service host can open that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/SMSXMLWebService";
            listener.Stop();
            _host = new ServiceHost(this, new Uri(Url));
            _host.AddServiceEndpoint(typeof(IAnyOperation), new BasicHttpBinding(), "");
            _host.Open();
        }

        public void Reply(string operation, object result)
        {
            if (!Replies.ContainsKey(operation)) Replies[operation] = new Queue<object>();
            Replies[operation].Enqueue(result);
        }

        /// <summary>
        /// One parameter of every request of an operation, read back with the contract's own types.
        /// </summary>
        public IEnumerable<T> Sent<T>(string operation, string parameter)
        {
            return Requests.Where(r => r.Operation == operation).Select(r =>
            {
                // Takes the first element with the parameter's name in the tempuri namespace and
                // deserializes it with that name as the root. A request missing the parameter
                // makes the index fail.
                using (var reader = new XmlNodeReader(r.Body.GetElementsByTagName(parameter, Ns)[0]))
                    return (T)new DataContractSerializer(typeof(T), parameter, Ns).ReadObject(reader);
            }).ToList();
        }

        /// <summary>
        /// An SsmsWebService whose connection goes to this host over plain HTTP.
        /// </summary>
        public SsmsWebService Service()
        {
            var service = new SsmsWebService();
            // The client is swapped into the private field _g4Tapi by reflection, so the service
            // talks plain BasicHttpBinding to this host.
            typeof(SsmsWebService).GetField("_g4Tapi", BindingFlags.NonPublic | BindingFlags.Instance)
                .SetValue(service, new SMSXMLWebServiceClient(new BasicHttpBinding(), new EndpointAddress(Url)));
            return service;
        }

        public Message Process(Message request)
        {
            // The operation is the text after the last slash of the action, so "a/b/GetX" gives
            // "GetX".
            var operation = request.Headers.Action.Substring(request.Headers.Action.LastIndexOf('/') + 1);
            var document = new XmlDocument();
            document.Load(request.GetReaderAtBodyContents());
            Requests.Add((operation, document.DocumentElement));
            // When nothing is queued for the operation, the result is null and the response is an
            // empty wrapper element.
            var result = Replies.TryGetValue(operation, out var queue) && queue.Count > 0 ? queue.Dequeue() : null;
            // The reply action mirrors the request action with "Response" appended.
            return Message.CreateMessage(request.Version, request.Headers.Action + "Response", new Body(operation, result));
        }

        private class Body : BodyWriter
        {
            private readonly string _operation;
            private readonly object _result;

            /// <summary>
            /// base(true) marks the body as buffered, so the message can be written more than once.
            /// </summary>
            public Body(string operation, object result) : base(true) { _operation = operation; _result = result; }

            protected override void OnWriteBodyContents(XmlDictionaryWriter writer)
            {
                // Writes the wrapper "<op>Response" and inside it "<op>Result", the element names
                // the client deserializes the return value from.
                writer.WriteStartElement(_operation + "Response", Ns);
                if (_result != null)
                    new DataContractSerializer(_result.GetType(), _operation + "Result", Ns).WriteObject(writer, _result);
                writer.WriteEndElement();
            }
        }

        public void Dispose() => _host.Close();
    }
}
