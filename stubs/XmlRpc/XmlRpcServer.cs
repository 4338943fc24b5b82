// Stand-in for Nwc.XmlRpc, the XML-RPC server library the service is written against; no
// registry serves it. An HTTP POST carrying a methodCall "Name.Method" runs that public method of
// the object added under Name, with string, int and boolean parameters. A Hashtable result goes
// back as a struct (nested structs, int, string, boolean, null as <nil/>), an exception as a
// fault. With SslEnabled the connection is TLS through SslStream.
namespace Nwc.XmlRpc
{
	using System;
	using System.Collections;
	using System.IO;
	using System.Net;
	using System.Net.Security;
	using System.Net.Sockets;
	using System.Reflection;
	using System.Security.Authentication;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Threading;
	using System.Xml;

	public enum LogLevel
	{
		Information,
		Warning,
		Error,
	}

	/// <summary>
	/// Hands the server's log lines to Delegate.
	/// </summary>
	public static class Logger
	{
		public delegate void LoggerDelegate(string message, LogLevel level);

		public static LoggerDelegate Delegate;

		internal static void WriteEntry(string message, LogLevel level)
		{
			if (Delegate != null)
			{
				Delegate(message, level);
			}
		}
	}

	public class XmlRpcServer
	{
		private TcpListener _listener;
		private Thread _thread;
		private Hashtable _handlers = new Hashtable();

		public bool SslEnabled { get; set; }
		public X509Certificate SslCertificate { get; set; }
		public SslProtocols SslEnabledProtocols { get; set; }
		public bool SslClientCertificateRequired { get; set; }
		public bool SslCheckCertificateRevocation { get; set; }

		public XmlRpcServer(IPAddress address, int port)
		{
			_listener = new TcpListener(address, port);
		}

		/// <summary>
		/// Methods called as name.Method run on target.
		/// </summary>
		public void Add(string name, object target)
		{
			_handlers[name] = target;
		}

		/// <summary>
		/// The certificate with its private key whose subject holds subjectName, or null.
		/// </summary>
		public static X509Certificate SslGetServerCertificate(string subjectName, StoreName storeName, StoreLocation storeLocation)
		{
			X509Store store = new X509Store(storeName, storeLocation);
			store.Open(OpenFlags.ReadOnly);
			try
			{
				foreach (X509Certificate2 certificate in store.Certificates.Find(X509FindType.FindBySubjectName, subjectName, false))
				{
					if (certificate.HasPrivateKey)
					{
						return certificate;
					}
				}
				return null;
			}
			finally
			{
				store.Close();
			}
		}

		public void Start()
		{
			_listener.Start();
			_thread = new Thread(Listen);
			_thread.IsBackground = true;
			_thread.Start();
			Logger.WriteEntry("Listening on " + _listener.LocalEndpoint, LogLevel.Information);
		}

		public void Stop()
		{
			_listener.Stop();
			_thread.Join();
		}

		private void Listen()
		{
			while (true)
			{
				TcpClient client;
				try
				{
					client = _listener.AcceptTcpClient();
				}
				catch (SocketException)
				{
					// Stop closed the listener.
					return;
				}
				ThreadPool.QueueUserWorkItem(Serve, client);
			}
		}

		private void Serve(object state)
		{
			using (TcpClient client = (TcpClient)state)
			{
				try
				{
					Stream stream = client.GetStream();
					if (SslEnabled)
					{
						SslStream ssl = new SslStream(stream, false);
						ssl.AuthenticateAsServer(SslCertificate, SslClientCertificateRequired, SslEnabledProtocols, SslCheckCertificateRevocation);
						stream = ssl;
					}
					string request = ReadRequest(stream);
					byte[] body = Encoding.UTF8.GetBytes(Respond(request));
					byte[] header = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
					stream.Write(header, 0, header.Length);
					stream.Write(body, 0, body.Length);
					stream.Flush();
				}
				catch (Exception e)
				{
					Logger.WriteEntry(e.ToString(), LogLevel.Error);
				}
			}
		}

		/// <summary>
		/// The body of one HTTP request, as long as its Content-Length says.
		/// </summary>
		private static string ReadRequest(Stream stream)
		{
			StringBuilder headers = new StringBuilder();
			while (!headers.ToString().EndsWith("\r\n\r\n"))
			{
				int b = stream.ReadByte();
				if (b < 0)
				{
					throw new IOException("The connection closed before the request ended.");
				}
				headers.Append((char)b);
			}
			int length = 0;
			foreach (string line in headers.ToString().Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
			{
				if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
				{
					length = int.Parse(line.Substring(15).Trim());
				}
			}
			byte[] body = new byte[length];
			for (int read = 0; read < length; )
			{
				int count = stream.Read(body, read, length - read);
				if (count == 0)
				{
					throw new IOException("The connection closed before the request ended.");
				}
				read += count;
			}
			return Encoding.UTF8.GetString(body);
		}

		/// <summary>
		/// Runs the method a methodCall names and gives back its methodResponse.
		/// </summary>
		private string Respond(string request)
		{
			try
			{
				XmlDocument call = new XmlDocument();
				call.XmlResolver = null;
				call.LoadXml(request);
				string methodName = call.SelectSingleNode("/methodCall/methodName").InnerText.Trim();
				Logger.WriteEntry("Call: " + methodName, LogLevel.Information);
				int dot = methodName.LastIndexOf('.');
				object target = dot < 0 ? null : _handlers[methodName.Substring(0, dot)];
				XmlNodeList values = call.SelectNodes("/methodCall/params/param/value");
				MethodInfo method = target == null ? null : FindMethod(target.GetType(), methodName.Substring(dot + 1), values.Count);
				if (method == null)
				{
					throw new MissingMethodException("No method " + methodName + " with " + values.Count + " parameters.");
				}
				ParameterInfo[] parameters = method.GetParameters();
				object[] arguments = new object[values.Count];
				for (int i = 0; i < arguments.Length; i++)
				{
					arguments[i] = Convert.ChangeType(ReadValue((XmlElement)values[i]), parameters[i].ParameterType);
				}
				object result;
				try
				{
					result = method.Invoke(target, arguments);
				}
				catch (TargetInvocationException e)
				{
					throw e.InnerException;
				}
				return "<?xml version=\"1.0\"?><methodResponse><params><param>" + WriteValue(result) + "</param></params></methodResponse>";
			}
			catch (Exception e)
			{
				Logger.WriteEntry(e.ToString(), LogLevel.Error);
				Hashtable fault = new Hashtable();
				fault["faultCode"] = 1;
				fault["faultString"] = e.Message;
				return "<?xml version=\"1.0\"?><methodResponse><fault>" + WriteValue(fault) + "</fault></methodResponse>";
			}
		}

		private static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (method.Name == name && method.GetParameters().Length == parameterCount)
				{
					return method;
				}
			}
			return null;
		}

		private static object ReadValue(XmlElement value)
		{
			XmlElement typed = value.FirstChild as XmlElement;
			if (typed == null)
			{
				// A value without a type element is a string.
				return value.InnerText;
			}
			switch (typed.Name)
			{
				case "int":
				case "i4":
					return int.Parse(typed.InnerText.Trim());
				case "boolean":
					return typed.InnerText.Trim() == "1";
				case "nil":
					return null;
				// Any other type element, such as double, dateTime.iso8601, array or struct, comes
				// back here as its inner text, while the XML-RPC library parses these into
				// matching .NET values.
				default:
					return typed.InnerText;
			}
		}

		private static string WriteValue(object value)
		{
			if (value == null)
			{
				return "<value><nil/></value>";
			}
			if (value is int)
			{
				return "<value><i4>" + value + "</i4></value>";
			}
			if (value is bool)
			{
				return "<value><boolean>" + ((bool)value ? "1" : "0") + "</boolean></value>";
			}
			if (value is Hashtable)
			{
				StringBuilder members = new StringBuilder("<value><struct>");
				foreach (DictionaryEntry entry in (Hashtable)value)
				{
					members.Append("<member><name>" + System.Security.SecurityElement.Escape(entry.Key.ToString()) + "</name>" + WriteValue(entry.Value) + "</member>");
				}
				return members.Append("</struct></value>").ToString();
			}
			return "<value><string>" + System.Security.SecurityElement.Escape(value.ToString()) + "</string></value>";
		}
	}
}
