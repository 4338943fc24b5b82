/*
 * Builds print templates in code, saves them as XML, loads them back and renders a card into a
 * bitmap, then checks the result by reading pixels. Rendering reads pictures by file name relative
 * to where the template was last saved or loaded. CardRenderer keeps pictures in a cache keyed by
 * full path.
 */
using System.Drawing;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class PrintingTests
	{
		/// <summary>
		/// Width and height are both set to height; the second test widens one afterwards.
		/// </summary>
		private static void SetFont(PrintTemplate_Font font, int height)
		{
			font.FontName = "DejaVu Sans";
			font.Size = new Size(height, height);
			font.Color = Color.Black;
		}

		/// <summary>
		/// Writes a single-colour PNG, so any pixel inside it can be checked against that colour.
		/// </summary>
		private static void SavePicture(string fileName, Size size, Color color)
		{
			using (Bitmap picture = new Bitmap(size.Width, size.Height))
			{
				using (Graphics g = Graphics.FromImage(picture))
				{
					g.Clear(color);
				}
				picture.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
			}
		}

		[Fact]
		public void ACardIsRenderedWithASavedAndLoadedTemplate()
		{
			using (TestFolder folder = new TestFolder())
			{
				PrintTemplate template = new PrintTemplate();
				template.Name = "card";
				template.BackgroundFilename = "background.png";
				PrintTemplate_Matrix matrix = template.CreateMatrix();
				matrix.Position = new Point(20, 60);
				matrix.CharsOffset = new Point(16, 16);
				SetFont(matrix.Font, 14);
				PrintTemplate_CardIdText idText = template.CreateCardIdText();
				idText.Position = new Point(20, 10);
				SetFont(idText.Font, 20);
				PrintTemplate_CardId id = template.CreateCardId();
				id.Position = new Point(80, 10);
				SetFont(id.Font, 20);
				SetFont(template.CreateSecureCodeText().Font, 20);
				SetFont(template.CreateSecureCode().Font, 20);
				PrintTemplate_Image logo = template.CreateImage();
				logo.ImageName = "logo.png";
				logo.Position = new Point(340, 200);
				logo.Size = new Size(40, 40);
				// Save(null) writes the template into the current folder under its name, here
				// card.xml, as the load below shows.
				template.Save(null);
				// The pictures lie beside the template, and it is loaded from its full path.
				SavePicture("background.png", new Size(400, 260), Color.FromArgb(200, 255, 200));
				SavePicture("logo.png", new Size(40, 40), Color.Red);

				PrintTemplate loaded = new PrintTemplate(System.IO.Path.Combine(folder.Path, "card.xml"));
				Assert.Equal("card", loaded.Name);
				Assert.Equal(new Point(16, 16), loaded.Matrixes[0].CharsOffset);
				Assert.Equal(new Point(80, 10), loaded.CardIds[0].Position);
				Assert.Single(loaded.SecureCodes);

				Bitmap bitmap = new Bitmap(400, 260);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					loaded.Render(CardsTests.NewCard(folder.Dratevel, 42), g, new Rectangle(0, 0, 400, 260));
				}
				// Only black text counts as ink: the background's red channel is 200 and the
				// logo's is 255, both above the 128 threshold.
				int inked = 0;
				for (int x = 0; x < 400; x++)
				{
					for (int y = 0; y < 260; y++)
					{
						if (bitmap.GetPixel(x, y).R < 128)
						{
							inked++;
						}
					}
				}
				// The grid of 242 characters fills far more of the card than the two labels.
				Assert.True(inked > 2000, inked.ToString());
				// Point (395,255) lies outside every element, so it shows the background; point
				// (360,220) lies inside the logo, which spans 340–380 by 200–240.
				Assert.Equal(Color.FromArgb(200, 255, 200).ToArgb(), bitmap.GetPixel(395, 255).ToArgb());
				Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(360, 220).ToArgb());

				// Saved to another folder, the template takes its pictures from there.
				System.IO.Directory.CreateDirectory("copy");
				SavePicture("copy/background.png", new Size(400, 260), Color.Blue);
				SavePicture("copy/logo.png", new Size(40, 40), Color.Red);
				loaded.Save(System.IO.Path.Combine(folder.Path, "copy", "card.xml"));
				// The bitmap is not cleared here; the background drawn over it is what must now be
				// blue.
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					loaded.Render(CardsTests.NewCard(folder.Dratevel, 42), g, new Rectangle(0, 0, 400, 260));
				}
				Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(395, 255).ToArgb());
			}
		}

		[Fact]
		public void ANewTemplateRendersAndZeroOffsetsAndSizesAreReadBack()
		{
			using (TestFolder folder = new TestFolder())
			{
				PrintTemplate template = new PrintTemplate();
				template.Name = "blank";
				// The background file is never written, so this first render shows that a template
				// with no elements and a missing background does not throw.
				template.BackgroundFilename = "none.png";
				Bitmap bitmap = new Bitmap(500, 100);
				Rectangle margins = new Rectangle(0, 0, 500, 100);
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					template.Render(CardsTests.NewCard(folder.Dratevel, 1), g, margins);
				}

				// Cells four times wider than high, turned upside down: each character stays in
				// its cell, right of where the grid starts.
				PrintTemplate_Matrix matrix = template.CreateMatrix();
				matrix.Position = new Point(40, 20);
				matrix.CharsOffset = new Point(40, 0);
				SetFont(matrix.Font, 10);
				matrix.Font.Size = new Size(40, 10);
				matrix.Font.Rotation = 180;
				PrintTemplate_Image image = template.CreateImage();
				image.ImageName = "logo.png";
				// A zero width is saved and must come back as zero.
				image.Size = new Size(0, 30);
				template.Save(null);
				PrintTemplate loaded = new PrintTemplate("blank.xml");
				Assert.Equal(new Point(40, 0), loaded.Matrixes[0].CharsOffset);
				Assert.Equal(new Size(0, 30), loaded.Images[0].Size);

				// The image is removed so that only the matrix draws on the white page.
				loaded.Images.Clear();
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.White);
					loaded.Render(CardsTests.NewCard(folder.Dratevel, 1), g, margins);
				}
				// Every pixel left of x = 40, where the grid starts, must stay light, so no
				// rotated character lands outside its cell.
				for (int x = 0; x < 40; x++)
				{
					for (int y = 0; y < 100; y++)
					{
						Assert.True(bitmap.GetPixel(x, y).R > 128, x + "," + y);
					}
				}

				// A picture leaves the cache under the path it was asked for by.
				SavePicture("logo.png", new Size(10, 10), Color.Red);
				// The relative path is cached under its full path; removing by the same relative
				// path must clear that key.
				CardRenderer.GetImage("logo.png");
				CardRenderer.RemoveImage("logo.png");
				Assert.False(CardRenderer.Images.ContainsKey(System.IO.Path.GetFullPath("logo.png")));
			}
		}
	}
}
