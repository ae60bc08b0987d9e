/*
 * SOAP extension that logs each outgoing and incoming message at debug level on the "Protocol"
 * channel and passes the bytes on unchanged. ChainStream puts a memory stream in place for the
 * current direction. For the request, the serializer writes into the buffer, and AfterSerialize
 * logs it and copies it to the real stream. For the response, BeforeDeserialize buffers the
 * network stream, logs it and copies it into the memory stream the deserializer reads.
 * _processingOutbound is set in Initialize and cleared after the request is sent, and it decides
 * which side ChainStream sets up. TraceSoapRequest attaches this extension to a method.
 */
using Solrovia.Unison.Common;
using Solrovia.Unison.Common.Logger;
using Solrovia.Unison.Driver;
using System;
using System.IO;
using System.Text;
using System.Web.Services.Protocols;
using System.Xml;

namespace SSMS.Driver.Protocol
{
    public class WebServiceTrace : SoapExtension
    {
        private ILogChannel _log;
        private bool _processingOutbound;
        private Stream _inputStream;
        private Stream _outputStream;

        public override object GetInitializer(LogicalMethodInfo methodInfo, SoapExtensionAttribute attribute)
        {
            return null;
        }

        public override object GetInitializer(Type webServiceType)
        {
            return null;
        }

        public override void Initialize(object initializer)
        {
            _processingOutbound = true;
            _inputStream = null;
            _outputStream = null;
            _log = DriverContext.Current.Log().GetChannel("Protocol");
        }

        public override Stream ChainStream(Stream stream)
        {
            // Without a log channel the base chaining is used and ProcessMessage returns at once,
            // so nothing is buffered.
            if (_log == null)
            {
                return base.ChainStream(stream);
            }

            if (_processingOutbound)
            {
                // The serializer writes the request into this buffer, and the real stream is kept
                // so CopyToOutput can forward the bytes later.
                _inputStream = new MemoryStream();
                _outputStream = stream;
                return _inputStream;
            }

            _inputStream = stream;
            // The deserializer reads from this buffer, which is filled from the network stream
            // during BeforeDeserialize.
            _outputStream = new MemoryStream();
            return _outputStream;
        }

        public override void ProcessMessage(SoapMessage message)
        {
            if (_log == null)
            {
                return;
            }

            switch (message.Stage)
            {
                case SoapMessageStage.AfterSerialize:
                    Write("Tx");
                    CopyToOutput();
                    _processingOutbound = false;
                    break;

                case SoapMessageStage.BeforeSerialize:
                    break;

                case SoapMessageStage.AfterDeserialize:
                    break;

                case SoapMessageStage.BeforeDeserialize:
                    MemoryStream received = new MemoryStream();
                    // The network stream is copied into a memory stream so that Write and
                    // CopyToOutput can both rewind it and read it from the start.
                    _inputStream.CopyTo(received);
                    _inputStream = received;
                    Write("Rx");
                    CopyToOutput();
                    break;
            }
        }

        private void Write(string direction)
        {
            // The stream is rewound before the early return, so the buffer is always positioned at
            // its start for the XML reader.
            _inputStream.Position = 0;

            if (_log == null)
            {
                return;
            }

            try
            {
                // Capacity is about 1.5 characters per input byte, so a 1000-byte message reserves
                // 1510 characters.
                StringBuilder xmlData = new StringBuilder((int)(_inputStream.Length * 1.51));
                StringWriter sw = new StringWriter(xmlData);

                XmlTextReader xr = new XmlTextReader(_inputStream);
                // With no resolver, external references in the message are not fetched.
                xr.XmlResolver = null;
                XmlTextWriter xw = new XmlTextWriter(sw);

                xr.MoveToContent();
                while (!xr.EOF)
                {
                    // The XML declaration and every node named with the "soap:" prefix are
                    // skipped, so envelope and body wrappers drop out and only the payload
                    // elements are logged.
                    if (xr.NodeType == XmlNodeType.XmlDeclaration || xr.Name.StartsWith("soap:"))
                    {
                        xr.Read();
                        continue;
                    }

                    xw.WriteNode(xr, false);
                }

                _log.Debug("{0} : {1}", direction, xmlData);
            }
            catch (Exception ex)
            {
                // A message that cannot be parsed only logs a warning, and the caller still
                // forwards its bytes through CopyToOutput.
                _log.Warning("Failed to parse '{0}' message due to exception: {1}", direction, ex.Message);
            }
        }

        private void CopyToOutput()
        {
            _inputStream.Position = 0;
            byte[] buf = new byte[4096];

            int bytesRead;
            while ((bytesRead = _inputStream.Read(buf, 0, 4096)) > 0)
            {
                _outputStream.Write(buf, 0, bytesRead);
            }

            // Seekable targets, such as the response memory stream, are rewound so the
            // deserializer reads from the beginning.
            if (_outputStream.CanSeek)
            {
                _outputStream.Position = 0;
            }
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class TraceSoapRequest : SoapExtensionAttribute
    {
        public override int Priority
        {
            get;
            set;
        }

        public override Type ExtensionType
        {
            get
            {
                return typeof(WebServiceTrace);
            }
        }
    }
}
