/*
 * Checks that i18n.Load reads a culture's XML translation file from the Languages folder. It
 * refuses a file with a wrong root element or a repeated name by throwing SNException, and it
 * reads a culture again once its file is mended, so a failed load does not block a later one.
 */
using System.Globalization;
using System.IO;
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class LanguageTests
	{
		/// <summary>
		/// Name and value are inserted unescaped, so they must hold no XML markup characters.
		/// </summary>
		private static string Translation(string name, string value)
		{
			return "<text><name>" + name + "</name><value>" + value + "</value></text>";
		}

		[Fact]
		public void LanguageFilesAreCheckedAndABrokenOneIsReadAgainOnceMended()
		{
			using (TestFolder folder = new TestFolder())
			{
				CultureInfo german = new CultureInfo("de");
				File.WriteAllText("Languages/de.xml", "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<language><translations>" + Translation("Yes", "Ja") + "</translations></language>");
				i18n.Load(german);
				Assert.Equal("Ja", i18n.GetText("Yes", german));

				File.WriteAllText("Languages/fr.xml", "<langue><translations>" + Translation("Yes", "Oui") + "</translations></langue>");
				Assert.Throws<SNException>(() => i18n.Load(new CultureInfo("fr")));

				CultureInfo italian = new CultureInfo("it");
				File.WriteAllText("Languages/it.xml", "<language><translations>" + Translation("No", "No") + Translation("No", "No") + "</translations></language>");
				Assert.Throws<SNException>(() => i18n.Load(italian));
				File.WriteAllText("Languages/it.xml", "<language><translations>" + Translation("Yes", "Si") + "</translations></language>");
				i18n.Load(italian);
				Assert.Equal("Si", i18n.GetText("Yes", italian));
			}
		}
	}
}
