namespace DRATEVEL
{
	using System;
	using System.Collections;
	using System.Text;

	/// <summary>
	/// Reports handled exceptions to the trace.
	/// </summary>
	public static class Exceptions
	{
		#region Public Methods
		/// <summary>
		/// Writes the exception and its inner exceptions as one error item, in the layout that
		/// TraceLogFileItem.GenerateExceptionInfo reads back: each value follows its caption line,
		/// and the message, stack trace and data end with an empty line.
		/// </summary>
		public static void HandleException(Exception e)
		{
			StringBuilder text = new StringBuilder();
			text.Append(TraceLogFileItem.ExceptionString + "\n");
			for (Exception ex = e; ex != null; ex = ex.InnerException)
			{
				text.Append(TraceLogFileItem.ExceptionInfoString + "\n");
				text.Append(TraceLogFileItem.ExceptionTypeString + "\n" + ex.GetType().FullName + "\n");
				text.Append(TraceLogFileItem.ExceptionMessageString + "\n" + ex.Message + "\n\n");
				text.Append(TraceLogFileItem.ExceptionSourceString + "\n" + ex.Source + "\n");
				text.Append(TraceLogFileItem.ExceptionTargetSiteString + "\n" + ex.TargetSite + "\n");
				text.Append(TraceLogFileItem.ExceptionStackTraceString + "\n" + ex.StackTrace + "\n\n");
				text.Append(TraceLogFileItem.ExceptionDataString + "\n");
				if (ex.Data.Count == 0)
				{
					text.Append(TraceLogFileItem.ExceptionNoDataFoundString + "\n");
				}
				foreach (DictionaryEntry entry in ex.Data)
				{
					text.Append(entry.Key + ": " + entry.Value + "\n");
				}
				text.Append("\n");
			}
			text.Append(TraceLogFileItem.ExceptionEndString);
			Trace.TraceError(text.ToString());
		}
		#endregion Public Methods
	}
}
