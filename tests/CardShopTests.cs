/*
 * Tests downloading cards from the card shop into the box. A static ShopAnswer is registered for
 * the shop's address, so every web request to that prefix in the test process goes through it.
 * With its Text left null, a request goes out over HTTP to the cardshop.py script, which
 * StartCardShop launches. With Text set, the request gets that text as its answer without any
 * network traffic. Because Answer is shared by every test in the class, a test that sets Text puts
 * it back to null in a finally block.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class CardShopTests
	{
		/// <summary>
		/// Answers requests for the card shop's address with a fixed text instead of the shop.
		/// </summary>
		private sealed class ShopAnswer : IWebRequestCreate
		{
			public string Text;

			public WebRequest Create(Uri uri)
			{
				// A null Text sends the request on as a real HTTP request. Any other value is
				// returned as the whole response body.
				return Text == null ? WebRequest.CreateHttp(uri) : (WebRequest)new AnswerRequest(Text);
			}
		}

		private sealed class AnswerRequest : WebRequest
		{
			private readonly string _text;

			public AnswerRequest(string text)
			{
				_text = text;
			}

			public override WebResponse GetResponse()
			{
				return new AnswerResponse(_text);
			}
		}

		private sealed class AnswerResponse : WebResponse
		{
			private readonly string _text;

			public AnswerResponse(string text)
			{
				_text = text;
			}

			public override Stream GetResponseStream()
			{
				return new MemoryStream(Encoding.ASCII.GetBytes(_text));
			}
		}

		private static readonly ShopAnswer Answer = new ShopAnswer();

		static CardShopTests()
		{
			// Registering in the static constructor covers every test before its first request.
			// RegisterPrefix applies process-wide, so the cards manager's own requests for this
			// address come here too.
			WebRequest.RegisterPrefix("https://cards.dratevel.example/", Answer);
		}

		/// <summary>
		/// Starts the card shop stand-in, whose cards count up from startId.
		/// </summary>
		private static Process StartCardShop(int startId)
		{
			string script = Path.Combine(TestFolder.Output, "..", "stubs", "CardShop", "cardshop.py");
			Process shop = Process.Start(new ProcessStartInfo("python3", script + " " + startId) { UseShellExecute = false });
			ServiceFolder.WaitForListener(443);
			return shop;
		}

		[Fact]
		public void ACardIsDownloadedFromTheShopIntoTheBox()
		{
			using (TestFolder folder = new TestFolder())
			using (Process shop = StartCardShop(3000))
			{
				try
				{
					folder.Dratevel.CardsManager.DownloadCard();
					folder.Dratevel.CardsManager.DownloadCard();
				}
				finally
				{
					// Killing in finally means a failing download doesn't leave the script running
					// and holding port 443 for the next test.
					shop.Kill();
				}
				// The script counts ids up from 3000, so the second download is expected as 3001.
				// Reading it through a newly opened store checks what was saved, not the in-memory
				// card.
				Card card = folder.Open().CardsManager.GetCard(3001);
				Assert.Equal(Card.CardStatus.Imported, card.Status);
				Assert.Equal(242, card.PasswordMatrix.Content.Length);
				Assert.NotEmpty(card.SecureCode);
				// Both downloaded cards are still in the box, so two are available.
				Assert.Equal(2, folder.Dratevel.CardsManager.GetAvailableCardsCount());
			}
		}

		[Fact]
		public void AnAnswerOtherThanOKImportsNoCard()
		{
			using (TestFolder folder = new TestFolder())
			{
				// The answer starts with something other than OK, so the download must be refused.
				Answer.Text = "ERROR;no cards";
				try
				{
					Exception refused = Assert.Throws<Exception>(() => folder.Dratevel.CardsManager.DownloadCard());
					Assert.Equal("Cannot download a card from the Internet.", refused.Message);
				}
				finally
				{
					// Answer is static, so a leftover Text would fake the shop for every later
					// test in the class.
					Answer.Text = null;
				}
				Assert.Empty(folder.Dratevel.CardsManager.GetAllCards());
			}
		}
	}
}
