/*
 * Runs one issuing sequence against the WinNT provider: it creates an OTP security group and gives
 * it to the account named on the command line. It then downloads a card, assigns the last listed
 * card to that account, builds a print template in code and renders the card onto a white 420 by
 * 260 bitmap saved as PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using DRATEVEL;

namespace IssueCard
{
	/// <summary>
	/// Example: gives a local account an OTP security group with the card on screen and a card
	/// from the card shop, and renders that card into a PNG file.
	///
	///     mono IssueCard.exe ACCOUNT
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			ADItem.DefaultProvider = ADItem.ProviderType.WinNT;
			SNAPI dratevel = new SNAPI("config.xml");

			SecurityGroupOTP group = new SecurityGroupOTP("Card on screen", "OTP cards shown by the logon client", "Green",
				true, false, 100, 90, true, true, SecurityGroup.TypeOfSecureCodePosition.AtEnd, true, false);
			dratevel.SecurityGroupsManager.CreateSecurityGroup(group);
			// With no command-line argument, args[0] throws IndexOutOfRangeException before the
			// account is looked up.
			ADUser user = ADUser.GetUser(dratevel, args[0]);
			user.AssignSecurityGroup(group);

			dratevel.CardsManager.DownloadCard();
			// The card assigned is the last entry of GetAllCards after the download; the list is
			// fetched twice, once for the element and once for its count.
			Card card = dratevel.CardsManager.GetAllCards()[dratevel.CardsManager.GetAllCards().Count - 1];
			user.AssignCard(card);
			Console.WriteLine("Card {0} is assigned to {1} with the security group {2}.", card.ID, user.Name, group.Name);

			PrintTemplate template = new PrintTemplate();
			template.Name = "example-card";
			template.BackgroundFilename = "";
			PrintTemplate_CardIdText idText = template.CreateCardIdText();
			idText.Position = new Point(20, 10);
			PrintTemplate_CardId id = template.CreateCardId();
			id.Position = new Point(60, 10);
			PrintTemplate_SecureCodeText codeText = template.CreateSecureCodeText();
			codeText.Position = new Point(200, 10);
			PrintTemplate_SecureCode code = template.CreateSecureCode();
			code.Position = new Point(320, 10);
			PrintTemplate_Matrix matrix = template.CreateMatrix();
			matrix.Position = new Point(20, 50);
			matrix.CharsOffset = new Point(17, 18);
			foreach (PrintTemplate_Font font in new[] { idText.Font, id.Font, codeText.Font, code.Font, matrix.Font })
			{
				font.FontName = "DejaVu Sans";
				font.Size = new Size(16, 20);
			}
			template.Save(null);

			using (Bitmap bitmap = new Bitmap(420, 260))
			using (Graphics g = Graphics.FromImage(bitmap))
			{
				g.Clear(Color.White);
				template.Render(card, g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
				// The file name carries the card's ID, so a run for another card writes a new file
				// and a run for the same card overwrites the old one.
				string fileName = "card-" + card.ID + ".png";
				bitmap.Save(fileName, ImageFormat.Png);
				Console.WriteLine("The card is rendered into {0}.", fileName);
			}
		}
	}
}
