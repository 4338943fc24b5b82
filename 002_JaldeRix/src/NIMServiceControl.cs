/*
 * Offers service control over XML-RPC. ReInitData takes the Dratevel lock, clears the ADUser users
 * and reinitialises the service data, reporting errors through HandleException. GetServiceState
 * returns Program.State as an integer.
 */
using System;
using System.Collections;
using System.Diagnostics;

using DRATEVEL;

namespace JaldeRix
{
	internal class NIMServiceControl : SNXmlRpcClass
	{
        public NIMServiceControl(SNAPI dratevel)
            : base(dratevel)
        {
        }

		public Hashtable ReInitData(string language)
		{
			lock (Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("ReInitData");

				Hashtable result = new Hashtable();
				try
				{
					result["Result"] = (int)Result.OK;
					ADUser.ClearUsers();
					Dratevel.ReInitData();
				}
				catch(Exception e)
				{
					HandleException(e, language, result);
				}
				return result;
			}
		}

		public Hashtable GetServiceState()
		{
            // Reads Program.State without taking the Dratevel lock, unlike ReInitData.
            DRATEVEL.Trace.TraceInfo("GetServiceState: " + (int)Program.State);
			Hashtable result = new Hashtable();
			result["Result"] = (int)Result.OK;
            result["State"] = (int)Program.State;
			return result;
		}
	}
}
