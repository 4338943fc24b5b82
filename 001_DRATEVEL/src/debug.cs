/*
 * Provides Debug Assert and Write methods whose bodies are empty, so every call to them does
 * nothing.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace DRATEVEL
{
	public class Debug
	{
		public static void Assert(bool condition) 
		{
		}
		public static void Assert(bool condition,string message) 
		{
		}
		public static void Assert(bool condition, string message, string detailMessage) 
		{
		}
		public static void Write(string message)
		{

		}
	}
}
