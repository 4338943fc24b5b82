using System;
using System.Collections;
using System.Net.Sockets;
using System.Diagnostics;
using DRATEVEL;

namespace JaldeRix
{
	/// <summary>
	/// This class implements an XmlRpc method interface.
	/// </summary>
	internal class CardActivation : SNXmlRpcClass
	{
		// constructor
		public CardActivation(SNAPI dratevel)
			: base(dratevel)
		{
		}

		/// <summary>
		/// Return user's data.
		/// </summary>
		// This is a XmlRpc method. Don't delete it
		public Hashtable GetUserData(string username, string language)
		{
			// The card downloader thread locks this same object, so these calls never run during a
			// download pass. ParseUsername stores its result in instance fields, and without the
			// lock concurrent requests could read each other's user.
			lock (this.Dratevel)
			{
				// This runs outside the try, so an exception here reaches the XML-RPC caller
				// instead of becoming an error result.
				ParseUsername(username);

				DRATEVEL.Trace.TraceInfo("GetUserData: " + username);
				DRATEVEL.Debug.Write("Language: " + language);

				Hashtable result = new Hashtable();
				try
				{
					ADUser user = ADUser.GetUser(this.Dratevel, this.Username);
					if (user == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserNotFound);
					}

					if (user.AssignedSecurityGroup == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserIsNotUsingDratevel); // inform the admin
					}
					
					// Set up front; on any later failure HandleException clears the table, so a
					// half-filled table is never returned.
					result["Result"] = (int)Result.OK;

					result["Language"] = "";
					result["Email"] = user.EMail;

					Hashtable securityGroup = new Hashtable();
					result["SecurityGroup"] = securityGroup;
					AddSecurityGroupToHashtable(user.AssignedSecurityGroup, securityGroup);

					result["AssignedCard"] = null;

					bool hasAssignedCard = false;
					// Reading AssignedCard may throw; that case is treated the same as having no
					// assigned card.
					try
					{
						hasAssignedCard = (user.AssignedCard != null);
					}
					catch
					{
					}

					if (!hasAssignedCard)
					{
						// With no card assigned, one download is attempted and the check repeated;
						// failures are swallowed so the user data is still returned.
						try
						{
							this.Dratevel.CardsManager.DownloadCard();
							hasAssignedCard = (user.AssignedCard != null);
						}
						catch
						{
							// We dont want to fail authentication, because we cannot download card, becaue of buildin user.
						}
					}

					if (hasAssignedCard)
					{
						Hashtable assignedCard = new Hashtable();
						result["AssignedCard"] = assignedCard;
						AddCardToHashtable(user.AssignedCard, assignedCard);
					}

					result["ActiveCard"] = null;

					// ActiveCard carries the active card's CurrentCard data, or stays null when
					// the user has none.
					if (user.ActiveCard != null)
					{
						Hashtable activeCard = new Hashtable();
						result["ActiveCard"] = activeCard;
						AddCardToHashtable(user.ActiveCard.CurrentCard, activeCard);
					}
				}
				catch (Exception e)
				{
					HandleException(e, language, result);
				}

				return result;
			}
		}

		// This is a XmlRpc method. Don't delete it.
		public Hashtable GetCardData(string username, int card_id, string language)
		{
			lock (this.Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("Get card data: " + username);
				DRATEVEL.Debug.Write("Language: " + language);

				ParseUsername(username);

				Hashtable result = new Hashtable();

				try
				{
					result["Result"] = (int)Result.OK;

					Card card = this.Dratevel.CardsManager.GetCard(card_id);
					if (card == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.CardNotFound);
					}

					// Only cards still in the Imported status are returned; any other status gives
					// CardIsNotAvailable.
					if (card.Status != Card.CardStatus.Imported)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.CardIsNotAvailable);
					}

					// Card fields go straight into the result table beside Result, not into a
					// nested table.
					AddCardToHashtable(card, result);
				}
				catch (Exception e)
				{
					HandleException(e, language, result);
				}

				return result;
			}
		}

		// This is a XmlRpc method. Don't delete it.
		public Hashtable ActivateCard(string username, string email, int card_id, string startingColumn, string readingMethod, string language)
		{
			lock (this.Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("ActivateCard: " + username);
				DRATEVEL.Debug.Write("Language: " + language);

				Hashtable result = new Hashtable();
				ParseUsername(username);

				try
				{
					result["Result"] = (int)Result.OK;

					ADUser user = ADUser.GetUser(Dratevel, Username);
					if (user == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserNotFound);
					}

					if (user.AssignedSecurityGroup == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserIsNotUsingDratevel); // inform the admin
					}

					Card card = this.Dratevel.CardsManager.GetCard(card_id);
					if (card == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.CardWithThisIDNotExists); // a card was deleted from storage or is invalid
					}

					user.ActivateCard(card, readingMethod);
				}
				catch (Exception e)
				{
					HandleException(e, language, result);
				}

				return result;
			}
		}

		// This is a XmlRpc method. Don't delete.
		public Hashtable CheckReadingMethod(string username, string readingMethod, string language)
		{
			lock (this.Dratevel)
			{
				DRATEVEL.Trace.TraceInfo("CheckReadingMethod: " + username);

				DRATEVEL.Debug.Write("Reading method: " + readingMethod);
				DRATEVEL.Debug.Write("Language: " + language);

				Hashtable result = new Hashtable();

				try
				{
					result["Result"] = (int)Result.OK;

					// Unlike the other handlers, parsing happens inside the try, so a bad username
					// becomes an error result.
					ParseUsername(username);
					ADUser user = ADUser.GetUser(Dratevel, Username);
					if (user == null)
					{
						throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.UserNotFound);
					}
					
					// The format is colon-separated "left,right" pairs with a trailing colon, e.g.
					// "0,0:1,0:2,0:". Split leaves an empty last element, which the loop skips by
					// stopping at Length - 1.
					string[] positions = readingMethod.Split(':');
					int orgLeft = -1;
					int orgRight =-1;
					int left = 0;
					int right = 0;
					bool fixedLeft = false;
					bool fixedRight = false;
					int maxLeftDiff = 0;
					int maxRightDiff = 0;
					for(int i = 0; i < positions.Length - 1; i++)
					{
						string[] coords = positions[i].Split(',');

						int _left = int.Parse(coords[0]);
						int _right = int.Parse(coords[1]);

						if (i == 0)
						{
							orgLeft = left = _left;
							orgRight = right = _right;
							continue;
						}

						// These flags become true once any pair's coordinate differs from the
						// first pair's.
						if (_left != orgLeft)
							fixedLeft = true;

						if (_right != orgRight)
							fixedRight = true;

						// This is the gap between consecutive left values minus one, wrapped over
						// 20. Example: 0 then 1 gives 0; 0 then 19 gives 18, then min(2, 18) = 2;
						// a repeated value gives -1, which never raises the maximum.
						int diff = Math.Max(left,_left) - Math.Min(left,_left) - 1;
						diff = Math.Min(20-diff, diff);
						maxLeftDiff = Math.Max(maxLeftDiff, diff);

						// This is the same gap calculation for the right coordinate, wrapped over
						// 9 instead of 20.
						diff = Math.Max(right, _right) - Math.Min(right, _right) - 1;
						diff = Math.Min(9-diff, diff);
						maxRightDiff = Math.Max(maxRightDiff, diff);
						left = _left;
						right = _right;
					}

					if (user.AssignedSecurityGroup.SampleReadingMethodEnabled)
					{
						DRATEVEL.Debug.Write("Checking SampleReadingMethod");

						// These two exact strings are rejected: one walks the left coordinate 0 to
						// 3 and then the right 1 to 4, and the other does the reverse.
						string[] samples = new string[] { @"0,0:1,0:2,0:3,0:3,1:3,2:3,3:3,4:", @"0,0:0,1:0,2:0,3:1,3:2,3:3,3:4,3:" };
						foreach (string sample in samples)
						{
							if (readingMethod == sample)
							{
								throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.ChosenReadingMethodIsTooSimple);
							}
						}

						// With no gaps, a path that changed only one coordinate (e.g.
						// 0,0:1,0:2,0:) is rejected. A path that changed both coordinates, or
						// neither, passes.
						if (maxLeftDiff == 0 && maxRightDiff == 0)
						{
							if (fixedLeft || fixedRight)
							{
								if (!fixedLeft || !fixedRight)
								{
									throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.ChosenReadingMethodIsTooSimple);
									
								}
							}
						}
					}

					if (user.AssignedSecurityGroup.DifficultReadingMethodEnabled)
					{
						DRATEVEL.Debug.Write("Checking DifficultReadingMethodEnabled");
						// This rejects any step whose wrapped gap is above zero, i.e. consecutive
						// pairs more than one position apart.
						if (maxLeftDiff > 0 || maxRightDiff > 0)
						{
							throw new SNException(SNException.Modules.Cards, SNException.ErrorCodes.ChosenReadingMethodIsTooComplex);
						}
					}
				}
				catch (Exception e)
				{
					HandleException(e, language, result);
				}

				return result;
			}
		}
	}
}
