// Stands in for the WCF service host of the online high-score server (basicHttpBinding): reads SOAP 1.1
// envelopes posted over HTTP, calls the IHighScoreService operation named by the body's element with
// the parameters it holds, and answers with the <Operation>Response element (the result, then the out
// parameters), all written by the DataContractSerializer in the namespace http://tempuri.org/.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace HighScoreServer
{
    /// <summary>
    /// Serves an IHighScoreService over HTTP as WCF's basicHttpBinding does.
    /// </summary>
    public class SoapHost : IDisposable
    {
        private const string soapNamespace = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string serviceNamespace = "http://tempuri.org/";

        private readonly HttpListener listener = new HttpListener();
        private readonly IHighScoreService service;

        /// <summary>
        /// A host for service answering at address (an http://host:port/path/ prefix).
        /// </summary>
        public SoapHost(IHighScoreService service, string address)
        {
            this.service = service;
            listener.Prefixes.Add(address);
        }

        /// <summary>
        /// Starts answering requests.
        /// </summary>
        public void Start()
        {
            listener.Start();
            Task.Run(Listen);
        }

        /// <summary>
        /// Stops answering and frees the address.
        /// </summary>
        public void Dispose()
        {
            listener.Close();
        }

        private async Task Listen()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            XElement body;
            try
            {
                XElement request = XDocument.Load(context.Request.InputStream).Root
                    .Element(XName.Get("Body", soapNamespace)).Elements().First();
                body = Invoke(request);
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException)
                {
                    e = e.InnerException;
                }
                Console.Error.WriteLine(e);
                context.Response.StatusCode = 500;
                body = new XElement(XName.Get("Fault", soapNamespace),
                    new XElement("faultcode", "s:Server"),
                    new XElement("faultstring", e.Message));
            }
            XDocument envelope = new XDocument(
                new XElement(XName.Get("Envelope", soapNamespace),
                    new XAttribute(XNamespace.Xmlns + "s", soapNamespace),
                    new XElement(XName.Get("Body", soapNamespace), body)));
            context.Response.ContentType = "text/xml; charset=utf-8";
            using (XmlWriter writer = XmlWriter.Create(context.Response.OutputStream, new XmlWriterSettings { Encoding = new UTF8Encoding(false) }))
            {
                envelope.Save(writer);
            }
            context.Response.Close();
        }

        /// <summary>
        /// Calls the operation the request element names and builds its response element.
        /// </summary>
        private XElement Invoke(XElement request)
        {
            MethodInfo operation = typeof(IHighScoreService).GetMethod(request.Name.LocalName);
            if (operation == null)
            {
                throw new InvalidOperationException("No operation " + request.Name.LocalName);
            }
            ParameterInfo[] parameters = operation.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                XElement element = request.Element(XName.Get(parameters[i].Name, serviceNamespace));
                if (!parameters[i].IsOut && element != null)
                {
                    using (XmlReader reader = element.CreateReader())
                    {
                        arguments[i] = new DataContractSerializer(parameters[i].ParameterType, parameters[i].Name, serviceNamespace).ReadObject(reader);
                    }
                }
            }
            object result = operation.Invoke(service, arguments);
            XElement response = new XElement(XName.Get(operation.Name + "Response", serviceNamespace),
                Write(operation.ReturnType, operation.Name + "Result", result));
            for (int i = 0; i < parameters.Length; i++)
            {
                if (parameters[i].IsOut)
                {
                    response.Add(Write(parameters[i].ParameterType.GetElementType(), parameters[i].Name, arguments[i]));
                }
            }
            return response;
        }

        private static XElement Write(Type type, string name, object value)
        {
            using (MemoryStream memory = new MemoryStream())
            {
                new DataContractSerializer(type, name, serviceNamespace).WriteObject(memory, value);
                memory.Position = 0;
                return XElement.Load(memory);
            }
        }
    }
}
