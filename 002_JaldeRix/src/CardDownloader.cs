using System;
using System.Threading;
using System.Net.Mail;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// Thread watching for SN objects and CS state synchronization.
	/// </summary>
	internal class CardDownloader : DratevelObject
	{
		private Thread _downloadThread;
		private AutoResetEvent _evKillThread;

		public AutoResetEvent EvKillThread
		{
			get { return _evKillThread; }
			private set { _evKillThread = value; }
		}

		/// <summary>
		/// Serious constructor
		/// </summary>
		/// <param name="dratevel"></param>
		public CardDownloader(SNAPI dratevel) : base(dratevel)
		{
			this.EvKillThread = new AutoResetEvent(false);
		}

		/// <summary>
		/// Starts checking for SN objects and CS state synchronization.
		/// </summary>
		public void Start()
		{
			// Reset so that a Set left over from an earlier Stop does not end the new thread at
			// once.
			this.EvKillThread.Reset();
			this._downloadThread = new Thread(new ParameterizedThreadStart(ThreadProcedure));
			this._downloadThread.Start(0);
		}

		/// <summary>
		/// Stops the observation.
		/// </summary>
		public void Stop()
		{
			this.EvKillThread.Set();
			// Returns only after the thread exits. The thread sees the event only between passes,
			// so this can wait out one full pass.
			do
			{
			}
			while (this._downloadThread.IsAlive);
		}


		/// <summary>
		/// Checks for SN objects and CS state synchronization.
		/// </summary>
		/// <param name="data">Ignored</param>
		public void ThreadProcedure(Object data)
		{
			// The first pass runs at once, then one pass every hour (3600*1000 ms) until Stop sets
			// the event.
			do
			{
				lock (this.Dratevel)
				{
					try
					{
						int available_cards = this.Dratevel.CardsManager.GetAvailableCardsCount();
						int active_cards = this.Dratevel.ActiveCardsManager.GetActiveCardsCount();
						// Only the shortfall is downloaded: 5 active and 2 available cards give 3.
						// Equal counts or a surplus download nothing.
						if ((active_cards - available_cards) > 0)
						{
							this.Dratevel.CardsManager.DownloadCards(active_cards - available_cards);
						}
					}
					catch (Exception e)
					{
						Exceptions.HandleException(e);
					}
				}
			}
			while (!this.EvKillThread.WaitOne(3600*1000, false));
		}
	}
}
