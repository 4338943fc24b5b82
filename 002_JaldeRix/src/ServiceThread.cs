/*
 * Creates one SNAPI from config.xml and shares it with the XML-RPC server and the card downloader,
 * which both lock it. Start sends trace output to service_trace.log and then starts both parts;
 * Stop marks the program as exiting and then stops them.
 */
using System.Diagnostics;
using System.Net.Sockets;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Processor thread.
	/// </summary>
	internal class ServiceThread : DratevelObject
	{
		private MainServer _mainServer;
		private CardDownloader _cardDownloader;

		/// <summary>
		/// Serious constructor.
		/// </summary>
		public ServiceThread() 
			: base(new SNAPI("config.xml"))
		{
			this._mainServer = new MainServer(this.Dratevel);
			this._cardDownloader = new CardDownloader(this.Dratevel);
		}

		/// <summary>
		/// Starts subthreads (not *THE* thread).
		/// </summary>
		public void Start()
		{
			System.Diagnostics.Trace.Listeners.Clear();
			System.Diagnostics.Trace.Listeners.Add(new TextWriterTraceListener("service_trace.log"));
			System.Diagnostics.Trace.AutoFlush = true;

			DRATEVEL.Trace.Write("Service started");
			
			this._mainServer.Start();
			this._cardDownloader.Start();

			Program.State = Program.Status.Running;
		}

		/// <summary>
		/// Stops observation subthreads.
		/// </summary>
		public void Stop()
		{
			Program.State = Program.Status.Exiting;

			this._mainServer.Stop();
			// The downloader's Stop busy-waits until its thread ends, so this blocks until any
			// running download pass finishes.
			this._cardDownloader.Stop();

			DRATEVEL.Trace.Write("Service ended.");
		}
	}
}
