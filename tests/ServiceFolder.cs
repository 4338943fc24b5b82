using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml;

namespace Security.Tests
{
	/// <summary>
	/// A copy of the output folder with the service started in it by mono-service, as it is
	/// started on a machine, on a free port; calls reach it as the logon client's do, as XML-RPC
	/// over TLS.
	/// </summary>
	internal sealed class ServiceFolder : TestFolder
	{
		public int Port { get; private set; }

		public ServiceFolder() : base(true)
		{
			Port = FreePort();
			Dratevel.Configuration["settings"]["main"]["tcp"]["port"].InnerText = Port.ToString();
			Dratevel.Configuration.Save();
			Run("mono-service", "-l:" + System.IO.Path.Combine(Path, "service.lock") + " " + System.IO.Path.Combine(Path, "JaldeRix.exe"));
			WaitForListener(Port);
		}

		internal static int FreePort()
		{
			TcpListener free = new TcpListener(IPAddress.Loopback, 0);
			free.Start();
			int port = ((IPEndPoint)free.LocalEndpoint).Port;
			free.Stop();
			return port;
		}

		/// <summary>
		/// Waits up to 15 seconds for a server to listen on the port.
		/// </summary>
		internal static void WaitForListener(int port)
		{
			for (int i = 0; i < 150; i++)
			{
				try
				{
					new TcpClient("127.0.0.1", port).Close();
					return;
				}
				catch (SocketException)
				{
					Thread.Sleep(100);
				}
			}
		}

		private static void Run(string program, string arguments)
		{
			Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false }).WaitForExit();
		}

		/// <summary>
		/// Stops the service as the system does, and waits until it ended.
		/// </summary>
		public void Stop()
		{
			string lockFile = System.IO.Path.Combine(Path, "service.lock");
			if (File.Exists(lockFile))
			{
				string pid = File.ReadAllText(lockFile).Trim();
				Run("kill", pid);
				for (int i = 0; i < 150 && Directory.Exists("/proc/" + pid); i++)
				{
					Thread.Sleep(100);
				}
				File.Delete(lockFile);
			}
		}

		public override void Dispose()
		{
			Stop();
			base.Dispose();
		}

		/// <summary>
		/// Calls Name.Method with string, int and boolean parameters; a struct answers as a
		/// Hashtable, a fault throws.
		/// </summary>
		public Hashtable Call(string method, params object[] parameters)
		{
			StringBuilder call = new StringBuilder("<?xml version=\"1.0\"?><methodCall><methodName>" + method + "</methodName><params>");
			foreach (object parameter in parameters)
			{
				string type = parameter is int ? "i4" : parameter is bool ? "boolean" : "string";
				string value = parameter is bool ? ((bool)parameter ? "1" : "0") : System.Security.SecurityElement.Escape(parameter.ToString());
				call.Append("<param><value><" + type + ">" + value + "</" + type + "></value></param>");
			}
			call.Append("</params></methodCall>");

			ServicePointManager.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
			HttpWebRequest request = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + Port + "/RPC2");
			request.Method = "POST";
			request.ContentType = "text/xml";
			byte[] body = Encoding.UTF8.GetBytes(call.ToString());
			using (Stream stream = request.GetRequestStream())
			{
				stream.Write(body, 0, body.Length);
			}
			XmlDocument response = new XmlDocument();
			using (WebResponse answer = request.GetResponse())
			{
				response.Load(answer.GetResponseStream());
			}
			XmlElement fault = (XmlElement)response.SelectSingleNode("/methodResponse/fault/value");
			if (fault != null)
			{
				throw new InvalidOperationException((string)((Hashtable)ReadValue(fault))["faultString"]);
			}
			return (Hashtable)ReadValue((XmlElement)response.SelectSingleNode("/methodResponse/params/param/value"));
		}

		private static object ReadValue(XmlElement value)
		{
			XmlElement typed = (XmlElement)value.FirstChild;
			switch (typed.Name)
			{
				case "struct":
					Hashtable members = new Hashtable();
					foreach (XmlElement member in typed.SelectNodes("member"))
					{
						members[member["name"].InnerText] = ReadValue(member["value"]);
					}
					return members;
				case "i4":
				case "int":
					return int.Parse(typed.InnerText);
				case "boolean":
					return typed.InnerText == "1";
				case "nil":
					return null;
				default:
					return typed.InnerText;
			}
		}
	}
}
