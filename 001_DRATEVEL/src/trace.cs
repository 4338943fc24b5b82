/*
 * Writes leveled trace items to the System.Diagnostics trace listeners in a fixed block format and
 * parses that format back into structured items; TRACE is defined so the conditional
 * System.Diagnostics.Trace calls stay compiled. Each public Trace call wraps its text with
 * PrepareMessage and filters it through a lazily created switch. When WriteToConsole is set,
 * TraceLogFileItem reparses the finished block for a console echo. GenerateExceptionInfo turns an
 * exception item into a chain of ExceptionInfo records.
 */
#define TRACE

using System;
using System.Collections;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;

namespace DRATEVEL
{
	public class Trace
	{
		enum TraceType
		{
			Error = 0,
			Warning,
			Info
		}

		/// <summary>
		/// Builds the block TraceLogFileItem expects: item marker, current UTC time as a Windows
		/// file time number, type word, text and end marker, each on its own line. Text that itself
		/// contains the end marker line cuts the parsed item short.
		/// </summary>
		private static string PrepareMessage(string ItemType, string Text)
		{
			return "--- Item ---\n" + System.DateTime.Now.ToFileTimeUtc() + "\n" + ItemType + "\n" + Text + "\n--- End of item ---\n";
		}

		private static TraceSwitch _switch;

        public static bool WriteToConsole = false;

		/// <summary>
		/// Created on first use and set to Verbose, so errors, warnings and infos all pass whatever
		/// a configuration file says.
		/// </summary>
		private static void PrepareSwitch()
		{
			if(_switch == null)
			{
                _switch = new TraceSwitch("MainTraceSwitch", "Main trace switch");
                _switch.Level = TraceLevel.Verbose;
			}
		}

		/// <summary>
		/// Reparses the formatted message to print it; error items holding an exception are printed
		/// as its message, other items line by line.
		/// </summary>
		private static void _DoWriteToConsole(string message)
		{
			int i = 0;

			ArrayList lines;
            TraceLogFileItem item;
            // The block's trailing newline leaves an empty last element, which the parser skips
            // while looking for the next item.
            lines = new ArrayList(message.Split('\n'));
			item = new TraceLogFileItem(lines, ref i);
			Console.Write(item.Time + ": ");
            if (item.Type == TraceLogFileItem.ItemType.Error && item.IsException())
            {
                Console.WriteLine("Error: " + item.GenerateExceptionInfo().Message);
                return;
            }
            if (item.Content.Count > 1)
            {
                Console.WriteLine();
            }
			foreach (string line in item.Content)
			{
				Console.WriteLine(line);
			}
		}
		private static void _DoTrace(TraceType traceType,string message)
		{
			PrepareSwitch();

            bool trace;
            switch (traceType)
            {
                case TraceType.Error:
                    trace = _switch.TraceError;
                    break;

                case TraceType.Warning:
                    trace = _switch.TraceWarning;
                    break;

                case TraceType.Info:
                    trace = _switch.TraceInfo;
                    break;
                default:
                    trace = false;
                    break;
            }

            // The console echo below runs even when the switch rejects the item.
            System.Diagnostics.Trace.WriteLineIf(trace, message);

			if(WriteToConsole)
			{
				_DoWriteToConsole(message);
			}
		}

		public static void TraceErrorIf(bool condition,string error)
		{
			if(condition)
			{
				_DoTrace(TraceType.Error,PrepareMessage("Error",error));
			}
		}

		public static void TraceError(string error)
		{
			TraceErrorIf(true,error);
		}

		public static void TraceWarningIf(bool condition,string warning)
		{
			if(condition)
			{
				_DoTrace(TraceType.Warning,PrepareMessage("Warning",warning));
			}
		}

		public static void TraceWarning(string warning)
		{
			TraceWarningIf(true,warning);
		}

		public static void TraceInfoIf(bool condition,string info)
		{
			if(condition)
			{
				_DoTrace(TraceType.Info,PrepareMessage("Info",info));
			}
		}

		public static void TraceInfo(string info)
		{
			TraceInfoIf(true,info);
		}

		/// <summary>
		/// Log items bypass the switch and go straight to the listeners; no newline is added
		/// because the block already ends with one.
		/// </summary>
		public static void Write(string text)
		{
			string message = PrepareMessage("Log",text);

            System.Diagnostics.Trace.Write(message);

			if(WriteToConsole)
			{
				_DoWriteToConsole(message);
			}
		}
	}

	public class TraceLogFileItem
	{
		public enum ItemType
		{
			Error,
			Warning,
			Info,
			Log,
			Unknown
		}

		public const string SessionString = "Session:";
		public const string ItemString = "--- Item ---";
		public const string EndItemString = "--- End of item ---";

		public const string ErrorString = "Error";
		public const string WarningString = "Warning";
		public const string InfoString = "Info";
		public const string LogString = "Log";

		public const string AppStartedString = "Application started";
		public const string AppFinishedString = "Application finished";

		public const string ExceptionString      = "------ EXCEPTION ------";
		public const string ExceptionInfoString  = "- exception info -";
		public const string ExceptionTypeString  = "Exception Type:";
		public const string ExceptionMessageString = "Message:";
		public const string ExceptionSourceString = "Source:";
		public const string ExceptionTargetSiteString = "Target Site:";
		public const string ExceptionStackTraceString = "Stack Trace:";
		public const string ExceptionDataString = "Data:";

		public const string ExceptionNoDataFoundString = "(no data found)";

		public const string ExceptionEndString = "------ END OF EXCEPTION ------";

		private string _sessionID = "";
        public string SessionID
		{
			get
			{
				return _sessionID;
			}
		}
		
		private ItemType _itemType;
		private DateTime _time;
		private ArrayList _content;

		public DateTime Time
		{
			get
			{
				return _time;
			}
		}
		
		public ItemType Type
		{
			get
			{
				return _itemType;
			}
		}

		public ArrayList Content
		{
			get
			{
				return _content;
			}
		}
		
		public TraceLogFileItem()
		{
			this._itemType = ItemType.Error;
			this._itemType = ItemType.Unknown;
			this._time = new DateTime();
			this._content = new ArrayList();
			this._content.Clear();
		}

		public TraceLogFileItem(ArrayList LogFile, ref int Index)
		{
			string val;
			long longVal;


			// Reads from Index onward and leaves Index at the next item marker or the end of the
			// list. If the first line is not the item marker, only that line is consumed and the
			// fields keep their defaults: type Error, the first enum value, and a null Content.
			if(LogFile[Index++].ToString() != ItemString) return;

			// The time line must parse as a 64-bit integer, otherwise Convert throws; it is read
			// as UTC and kept in local time.
			longVal = System.Convert.ToInt64(LogFile[Index++].ToString());
			this._time = System.DateTime.FromFileTimeUtc(longVal);
            this._time = this._time.ToLocalTime();

			val = LogFile[Index++].ToString();

			if(val == ErrorString)
			{
				this._itemType = ItemType.Error;
			}
			else
				if(val == WarningString)
			{
				this._itemType = ItemType.Warning;
			}
			else
				if(val == InfoString)
			{
				this._itemType = ItemType.Info;
			}
			else
				if(val == LogString)
			{
				this._itemType = ItemType.Log;
			}
			else
			{
				this._itemType = ItemType.Unknown;
			}

            
			// An optional session line follows the type; the prefix and the one character after it
			// are dropped, so "Session: abc" gives "abc".
			if(LogFile[Index].ToString().StartsWith(SessionString))
			{
				_sessionID = LogFile[Index].ToString().Substring(SessionString.Length + 1, LogFile[Index].ToString().Length - SessionString.Length -1);
				Index++;
			}
			

			this._content = new ArrayList();
			// Collects lines until the end marker, which is consumed, or until the end of the list
			// when the marker is missing.
			while(true)	
			{
				if(Index == LogFile.Count) break;
				if(LogFile[Index].ToString() == EndItemString)
				{
					Index++;
					break;
				}
				this._content.Add(LogFile[Index++]);
			}

			while(true)
			{
				if(Index == LogFile.Count) break;
				if(LogFile[Index].ToString() == ItemString) break;
				Index++;
			}
		}

		public bool IsLogGroup()
		{
			if(Type == ItemType.Log || Type == ItemType.Info)
			{
				if(Content.Count > 0) 
				{
					if(Content[0].ToString() == AppStartedString)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool IsException()
		{
			if(Type == ItemType.Error)
			{
				if(Content.Count > 0)
				{
					if(Content[0].ToString() == ExceptionString)
					{
						return true;
					}
				}
			}

			return false;
		}
	

		/// <summary>
		/// Fields of one exception level; InnerException links to the next level and stays null at
		/// the last one.
		/// </summary>
		public class ExceptionInfo
		{
			public string Type;
			public string Message;
			public string Source;
			public string TargetSite;
			public string StackTrace;
			public string Data;
			public ExceptionInfo InnerException;

				public ExceptionInfo()
			{
				
			}

		}

		/// <summary>
		/// Each do-while pass fills one ExceptionInfo, starting after the header line at index 1,
		/// and chains any further exception info block as the inner exception of the previous one.
		/// Each field is found by scanning forward to its label and taking the next line; a missing
		/// label runs the index past the end and the ArrayList indexer throws.
		/// </summary>
		public ExceptionInfo GenerateExceptionInfo()
		{
			// This Debug is the namespace's own class, whose Assert is empty, so callers must
			// check IsException themselves, as the console echo does.
			Debug.Assert(IsException());

			ExceptionInfo exceptionInfo = new ExceptionInfo();
			ExceptionInfo actInfo = null;
	

			int index = 1;

			do
			{
				if(actInfo != null)
				{
					actInfo.InnerException = new ExceptionInfo();
					actInfo = actInfo.InnerException;
				}
				else
				{
					actInfo = exceptionInfo;
				}
				while(Content[index].ToString() != ExceptionInfoString)
				{
					index++;
				}

				while(Content[index].ToString() != ExceptionTypeString)
				{
					index ++;
				}
				actInfo.Type = Content[++index].ToString();

				while(Content[index].ToString() !=ExceptionMessageString)
				{ 
                    index++;
				}
				actInfo.Message = Content[++index].ToString();
                // Message, stack trace and data may span several lines and run until an empty
                // line; message and stack lines are joined with CR LF, data lines with LF only.
                while (Content[++index].ToString() != "")
                {
                    actInfo.Message += "\r\n" + Content[index];
                }
				while(Content[index].ToString() !=ExceptionSourceString)
				{ 
                    index++;
				}
				actInfo.Source = Content[++index].ToString();

				while(Content[index].ToString() !=ExceptionTargetSiteString)
				{ 
                    index++;
				}
				actInfo.TargetSite = Content[++index].ToString();

				while(Content[index].ToString() !=ExceptionStackTraceString)
				{ 
                    index++;
				}
                actInfo.StackTrace = Content[++index].ToString();
                while (Content[++index].ToString() != "")
                {
					actInfo.StackTrace += "\r\n" + Content[index];
                }

				while(Content[index].ToString() !=ExceptionDataString)
				{ 
                    index++;
				}
				actInfo.Data = Content[++index].ToString();
                while (Content[++index].ToString() != "")
                {
                    actInfo.Data += "\n" + Content[index];
                }


				// Stops at the next exception info marker, which repeats the loop for an inner
				// exception, or at the end of the content, which ends it; lines such as the
				// end-of-exception marker are passed over here.
				while(index<Content.Count && Content[index].ToString() != ExceptionInfoString)
				{ 
                    index++;
				}

			}
			while(index != Content.Count);

			
			return exceptionInfo;
		}
	}
}
