/*
 * Shows exceptions in a read-only text box. A caller sets a caught exception, a logged one, or
 * both, before the form loads. The Load handler then walks each inner-exception chain and formats
 * every level with the trace log's captions.
 */
namespace DRATEVEL
{
	using System;
	using System.Windows.Forms;

	/// <summary>
	/// Shows the details of an exception, either one just caught (HandledException) or one read
	/// back from the trace log (HandledExceptionFromLog), with its inner exceptions.
	/// </summary>
	public class ExceptionForm_debug : Form
	{
		#region Private Fields
		private Exception _handledException;
		private TraceLogFileItem.ExceptionInfo _handledExceptionFromLog;
		private TextBox _detailsTextBox;
		#endregion Private Fields

		#region Public Properties
		public Exception HandledException
		{
			get { return _handledException; }
			set { _handledException = value; }
		}

		public TraceLogFileItem.ExceptionInfo HandledExceptionFromLog
		{
			get { return _handledExceptionFromLog; }
			set { _handledExceptionFromLog = value; }
		}
		#endregion Public Properties

		#region C'tor
		public ExceptionForm_debug()
		{
			_detailsTextBox = new TextBox();
			_detailsTextBox.Multiline = true;
			_detailsTextBox.ReadOnly = true;
			_detailsTextBox.ScrollBars = ScrollBars.Both;
			_detailsTextBox.Dock = DockStyle.Fill;
			Controls.Add(_detailsTextBox);
			Text = "Exception";
			ClientSize = new System.Drawing.Size(600, 400);
			// The text is built only once, on Load, so properties set after the form is shown are
			// not displayed.
			Load += new EventHandler(ExceptionForm_debug_Load);
		}
		#endregion C'tor

		#region Private Methods
		private void ExceptionForm_debug_Load(object sender, EventArgs e)
		{
			string text = "";
			// The live exception chain is listed first, outermost to innermost. With both
			// properties null, the box stays empty.
			for (Exception ex = HandledException; ex != null; ex = ex.InnerException)
			{
				// A live exception passes no data text here, so its data caption is shown empty.
				// Convert.ToString turns a null TargetSite into an empty string.
				text += GetDetails(ex.GetType().FullName, ex.Message, ex.Source, Convert.ToString(ex.TargetSite), ex.StackTrace, "");
			}
			for (TraceLogFileItem.ExceptionInfo info = HandledExceptionFromLog; info != null; info = info.InnerException)
			{
				text += GetDetails(info.Type, info.Message, info.Source, info.TargetSite, info.StackTrace, info.Data);
			}
			_detailsTextBox.Text = text;
		}

		private static string GetDetails(string type, string message, string source, string targetSite, string stackTrace, string data)
		{
			// The multiline text box breaks lines only on "\r\n". The stack trace starts on its
			// own line, and the trailing blank line separates the levels.
			return TraceLogFileItem.ExceptionTypeString + " " + type + "\r\n"
				+ TraceLogFileItem.ExceptionMessageString + " " + message + "\r\n"
				+ TraceLogFileItem.ExceptionSourceString + " " + source + "\r\n"
				+ TraceLogFileItem.ExceptionTargetSiteString + " " + targetSite + "\r\n"
				+ TraceLogFileItem.ExceptionStackTraceString + "\r\n" + stackTrace + "\r\n"
				+ TraceLogFileItem.ExceptionDataString + " " + data + "\r\n\r\n";
		}
		#endregion Private Methods
	}
}
