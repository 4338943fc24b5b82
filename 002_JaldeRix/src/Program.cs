using System.Net;
using System.Net.Security;
using System.ServiceProcess;
using System.IO;
using System.Reflection;

using DRATEVEL;

namespace JaldeRix
{
	static class Program
	{

		/// <summary>
		/// This delegate is called to validate the X509 Certificate
		/// if the client certificate, or RemoteCertificateValidationCallback is used
		/// if the clinet certificate contains any errors
		/// <param name="sender">Is the SSLStream followed to this Certificate Validation. Can be used to check if it is an expected object</param>
		/// <param name="certificate">the X509Certificate which should be validated</param>
		/// <param name="chain">contains the certificate chain (i.e. the CAs, which issued the certificate)</param>
		/// <param name="sslPolicyErrors">certate validation errors</param>
		/// <exception>This delegate does not throw further exceptions</exception>
		/// <returns>bool indication if the certificate is trusted or not</returns>
		public static bool ValidateServerCertificate(
				object sender,
				System.Security.Cryptography.X509Certificates.X509Certificate certificate,
				System.Security.Cryptography.X509Certificates.X509Chain chain,
				System.Net.Security.SslPolicyErrors sslPolicyErrors)
		{
			// A server certificate is accepted only when there are no policy errors at all. This
			// applies to outgoing connections that use ServicePointManager.
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		public enum Status
		{
			Starting=0,
			Running,
			Exiting,
			Error
		}

		/// <summary>
		/// ServiceThread sets this on start and stop.
		/// </summary>
		public static Status State;

		private static string GetServicePath()
		{
			string executingAssemblyPath = Assembly.GetExecutingAssembly().Location;
			string executingAssemblyName = Path.GetFileName(executingAssemblyPath);

			// Keeps the directory part with its trailing separator: X\JaldeRix.exe gives X\.
			return executingAssemblyPath.Substring(0, executingAssemblyPath.Length - executingAssemblyName.Length);
		}

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		static void Main(string[] args)
		{
			// Set before any directory lookup, since it chooses the provider for ADItem.
			ADItem.DefaultProvider = ADItem.ProviderType.WinNT;
			// A service does not start in its own folder. This lets config.xml, mail.txt and
			// service_trace.log resolve next to the executable.
			Directory.SetCurrentDirectory(GetServicePath());

			ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(ValidateServerCertificate);
			ServiceBase[] ServicesToRun;
			ServicesToRun = new ServiceBase[] { 
				new JaldeRix() 
			};
			ServiceBase.Run(ServicesToRun);
		}
	}
}
