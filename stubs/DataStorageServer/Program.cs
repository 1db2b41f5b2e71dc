// Stand-in for the warehouse server's DataStorage web service (/MobileSMARTS/DataStorage.asmx): answers
// the SOAP 1.1 calls of the DataStorage proxy on 127.0.0.1. CheckConnection answers empty,
// GetEnvironment sends the environment file named on the command line, GetCurrentDateTime this
// machine's time; any other call, or a failure, gets a SOAP fault.
// Usage: DataStorageServer.exe <port> <Alnotor.Warehouse.Environment.xml>
using System;
using System.Net;
using System.Xml;

namespace DataStorageServer
{
    internal static class Program
    {
        const string Soap = "http://schemas.xmlsoap.org/soap/envelope/";
        const string Ns = "http://tempuri.org/";
        static readonly string[] Methods = { "CheckConnection", "GetEnvironment", "GetCurrentDateTime" };

        static void Main(string[] args)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + args[0] + "/MobileSMARTS/DataStorage.asmx/");
            listener.Start();
            Console.WriteLine("DataStorage: http://127.0.0.1:{0}/MobileSMARTS/DataStorage.asmx, {1}", args[0], args[1]);
            while (true)
            {
                Answer(listener.GetContext(), args[1]);
            }
        }

        static void Answer(HttpListenerContext context, string environmentFile)
        {
            XmlDocument answer = new XmlDocument();
            XmlElement envelope = Add(answer, "soap:Envelope", Soap);
            XmlElement body = Add(envelope, "soap:Body", Soap);
            try
            {
                XmlDocument request = new XmlDocument();
                // Every request body is parsed as a SOAP envelope. An ASP.NET .asmx service also
                // answers plain GETs such as ?WSDL with a description, but here a GET has no body
                // and ends in a soap:Server fault.
                request.Load(context.Request.InputStream);
                XmlNamespaceManager names = new XmlNamespaceManager(request.NameTable);
                names.AddNamespace("soap", Soap);
                XmlElement call = (XmlElement)request.SelectSingleNode("/soap:Envelope/soap:Body/*", names);
                // The method is taken from the body's element. An .asmx service routes by the
                // SOAPAction header by default, and this stub ignores that header.
                string method = call.LocalName;
                Console.WriteLine("{0:T} {1}", DateTime.Now, method);
                if (call.NamespaceURI != Ns || Array.IndexOf(Methods, method) < 0)
                {
                    throw new NotSupportedException("Неизвестный метод: {" + call.NamespaceURI + "}" + method);
                }
                XmlElement response = Add(body, method + "Response", Ns);
                if (method == "GetEnvironment")
                {
                    XmlDocument environment = new XmlDocument();
                    environment.Load(environmentFile);
                    XmlElement result = Add(response, "GetEnvironmentResult", Ns);
                    foreach (XmlElement field in environment.DocumentElement.SelectNodes("*"))
                    {
                        Add(result, field.LocalName, Ns).InnerText = field.InnerText;
                    }
                }
                else if (method == "GetCurrentDateTime")
                {
                    Add(response, "GetCurrentDateTimeResult", Ns).InnerText = XmlConvert.ToString(DateTime.Now, XmlDateTimeSerializationMode.Local);
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                context.Response.StatusCode = 500;
                body.RemoveAll();
                XmlElement fault = Add(body, "soap:Fault", Soap);
                Add(fault, "faultcode", "").InnerText = ex is NotSupportedException ? "soap:Client" : "soap:Server";
                Add(fault, "faultstring", "").InnerText = ex.Message;
                Add(fault, "detail", "");
            }
            context.Response.ContentType = "text/xml; charset=utf-8";
            answer.Save(context.Response.OutputStream);
            context.Response.Close();
        }

        static XmlElement Add(XmlNode parent, string name, string ns)
        {
            XmlDocument doc = parent as XmlDocument ?? parent.OwnerDocument;
            return (XmlElement)parent.AppendChild(doc.CreateElement(name, ns));
        }
    }
}
