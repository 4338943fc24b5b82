/*
 * Hosts the XML-RPC endpoint. The constructor does all setup: it reads the port from
 * settings/main/tcp/port in the Dratevel configuration, binds the server to the loopback address
 * with TLS, and registers the CardActivation, GinaLogin and NIMServiceControl handlers under their
 * names. The TLS certificate is the one named "Dratevel NIM" in the local machine's personal
 * store. Start and Stop only forward to the server. Library log output is routed through
 * WriteEntry.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Mail;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Main server (XML RPC).
	/// </summary>
	internal class MainServer : DratevelObject
	{
		private Nwc.XmlRpc.XmlRpcServer _server;
		private int _port;
		public int Port
		{
			get { return _port; }
			private set { _port = value; }
		}

		protected Nwc.XmlRpc.XmlRpcServer Server
		{
			get { return _server; }
			set { _server = value; }
		}

		public static void WriteEntry(string msg, Nwc.XmlRpc.LogLevel level)
		{
			// Information messages from the XML-RPC library are dropped, and other levels are
			// written with the level as a prefix.
			if (level != Nwc.XmlRpc.LogLevel.Information)
				DRATEVEL.Debug.Write(string.Format("{0}: {1}", level, msg));
		}

		/// <summary>
		/// Serious constructor
		/// </summary>
		/// <param name="dratevel">Reference to the Dratevel object</param>
		public MainServer(SNAPI dratevel) 
			: base(dratevel)
		{
			Nwc.XmlRpc.Logger.Delegate = new Nwc.XmlRpc.Logger.LoggerDelegate(WriteEntry);
			Port = Convert.ToInt32(this.Dratevel.Configuration["settings"]["main"]["tcp"]["port"].InnerText);

			// Binding to IPAddress.Loopback accepts clients on the same machine only.
			Server = new Nwc.XmlRpc.XmlRpcServer(IPAddress.Loopback, Port);
			Server.SslEnabled = true;
			Server.SslCertificate = Nwc.XmlRpc.XmlRpcServer.SslGetServerCertificate(
				"Dratevel NIM",
				System.Security.Cryptography.X509Certificates.StoreName.My,
				System.Security.Cryptography.X509Certificates.StoreLocation.LocalMachine);
			// Clients connect without presenting a certificate, and revocation is not checked.
			Server.SslClientCertificateRequired = false;
			Server.SslEnabledProtocols = System.Security.Authentication.SslProtocols.Tls;
			Server.SslCheckCertificateRevocation = false;

			Server.Add("CardActivation", new CardActivation(dratevel));
			Server.Add("GinaLogin", new GinaLogin(dratevel));
			Server.Add("NIMServiceControl", new NIMServiceControl(dratevel));
		}

		/// <summary>
		/// Starts listening clients  
		/// </summary>
		public void Start()
		{
			Server.Start();
		}

		/// <summary>
		/// Stopes listening clients
		/// </summary>
		public void Stop()
		{
			Server.Stop();
		}
	}
}
