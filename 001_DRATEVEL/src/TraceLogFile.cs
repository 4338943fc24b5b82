/*
 * Reads a trace log into memory by copying it to a side file with ".foo" appended, reading that
 * copy line by line, and turning the lines into TraceLogFileItem objects. The items form one flat
 * list in which each group item starts a group that runs until the next group item. The lookup
 * methods count group items to find the Nth group, then walk forward from it. CloseLogFile deletes
 * the side copy.
 */
namespace DRATEVEL
{
	using System;
	using System.IO ; 
	using System.Collections;
	using System.Diagnostics;
	using System.Windows.Forms;

	internal class TraceLogFile
	{

		private const string _defaultLogPath = @"trace.log" ;
		private string		_logFilePath ;
		private ArrayList	_items ;
	
		public TraceLogFile()
		{
			Load(_defaultLogPath) ;
		}

		public TraceLogFile(string FileName)
		{
			if (FileName == null)
				Load(_defaultLogPath) ;
			else
				Load(FileName);
		}
		
		protected void Load(string FileName)
		{
			_logFilePath = FileName ;

			StreamReader reader;
			ArrayList LogFileLines = new ArrayList(); LogFileLines.Clear();

			// File.Copy without an overwrite flag throws if the destination exists, so a leftover
			// copy is removed first.
			if(File.Exists(_logFilePath + ".foo")) 
				File.Delete(_logFilePath + ".foo") ; 
			File.Copy(_logFilePath, _logFilePath + ".foo") ; 

			reader = File.OpenText(_logFilePath + ".foo");
			string line = "";
			while ((line = reader.ReadLine()) != null)
			{
				LogFileLines.Add(line);
			}
			reader.Close();
			
			LoadItems(LogFileLines);
		}

		protected void LoadItems(ArrayList LogFile)
		{
			_items = new ArrayList() ;
			int Index = 0 ;

			// Each TraceLogFileItem constructor must advance Index past the lines it consumes; the
			// loop stops only when Index equals the line count exactly.
			while (Index != LogFile.Count)
			{
				TraceLogFileItem item = new TraceLogFileItem(LogFile, ref Index) ;
				_items.Add(item) ;
			}
		}

		public int GetLogGroupsCount()
		{
			int Count = 0 ;
			
			foreach (TraceLogFileItem item in _items)
			{
				if (item.IsLogGroup() == true)
					Count ++ ;
			}

			return Count ;
		}

		public TraceLogFileItem GetLogGroup(int Index)
		{
			// Starting at -1 makes the first group index 0; an out-of-range index returns null.
			int Count = -1 ;
			foreach (TraceLogFileItem item in _items)
			{
				if (item.IsLogGroup() == true)
				{
					Count ++ ;
					if (Index == Count)
						return item ;
				}
			}
			return null ;
		}

		/// <summary>
		/// The count includes the group item itself, so for items G,a,b,G group 0 gives 3; an
		/// unknown group gives 0.
		/// </summary>
		public int GetLogGroupItemsCount(int GroupIndex)
		{
			int Ptr ;
			int GCount = -1 ;
			int Count = 0 ;

			for (Ptr = 0; Ptr < _items.Count; Ptr ++)
			{
				TraceLogFileItem item = (TraceLogFileItem) _items[Ptr] ;
				if (item.IsLogGroup() == true)
				{
					GCount ++ ;
					if (GroupIndex == GCount)
					{
						Count ++ ;
						break ;
					}
				}
			}

			Ptr ++ ;

			while (Ptr < _items.Count)
			{
				TraceLogFileItem item = (TraceLogFileItem) _items[Ptr] ;
				if (item.IsLogGroup() == true)
					return Count ;
				Count ++ ;
				Ptr ++ ;
			}
			return Count ;
		}

		/// <summary>
		/// Index 0 returns the group item itself, and Index 1 returns the first item after it.
		/// </summary>
		public TraceLogFileItem GetLogGroupItem(int GroupIndex, int Index)
		{
			int Ptr ;
			int GCount = -1 ;
			int Count = 0 ;

			for (Ptr = 0; Ptr < _items.Count; Ptr ++)
			{
				TraceLogFileItem item = (TraceLogFileItem) _items[Ptr] ;
				if (item.IsLogGroup() == true)
				{
					GCount ++ ;
					if (GroupIndex == GCount)
					{
						break ;
					}
				}
			}

			Count = 0 ;
			int PStart = Ptr ;	

			while (Ptr < _items.Count)
			{
				Debug.Assert (Ptr != _items.Count) ;
				TraceLogFileItem item = (TraceLogFileItem) _items[Ptr] ;
				// The group item where the walk starts is exempt, so only the next group item ends
				// the search.
				if (PStart != Ptr)
				{
					if (item.IsLogGroup() == true)	//isn't find
						return null ;
				}

				if (Count == Index)
					return item ;

				Ptr ++ ;
				Count ++ ;
			}
			return null ;
		}

		public TraceLogFileItem GetItem(int index)
		{
			return (TraceLogFileItem)_items[index] ;
		}
		
		/// <summary>
		/// Failures while deleting the copy are passed to Exceptions.HandleException.
		/// </summary>
		public void CloseLogFile()
		{
			try
			{
				if (File.Exists(_logFilePath + ".foo")) 
					File.Delete(_logFilePath + ".foo") ; 
			}
			catch(Exception ex)
			{
				Exceptions.HandleException(ex);
			}
		}
	}
}
