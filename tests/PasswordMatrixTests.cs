/*
 * Checks PasswordMatrix.GetPassword against the card's Content, read as 22 columns by 11 rows with
 * cell index row × 22 + column. Each step is an offset from the starting cell that wraps at the
 * grid's edges, and the secure code and phrase are joined as asked.
 */
using DRATEVEL;
using Xunit;

namespace Security.Tests
{
	public class PasswordMatrixTests
	{
		private static readonly Card Card = CardsTests.NewCard(null, 11);

		private static string Cells(params int[] cells)
		{
			string text = "";
			foreach (int cell in cells)
			{
				text += Card.PasswordMatrix.Content[cell];
			}
			return text;
		}

		private static string Read(string readingMethod, int column, int row)
		{
			return Card.PasswordMatrix.GetPassword(readingMethod, column, row, false, SecurityGroup.TypeOfSecureCodePosition.InFront, "");
		}

		[Fact]
		public void StepsAreOffsetsFromTheStartingCell()
		{
			// 22 columns: column 3 of row 2 is cell 47; the part after the last ':' is not read.
			Assert.Equal(Cells(47, 48, 69, 25), Read("0,0:1,0:0,1:0,-1:5,5", 3, 2));
		}

		[Fact]
		public void StepsWrapAroundColumnsAndRows()
		{
			// Column 21 plus one wraps to column 0. From row 10, one row down wraps to row 0 and
			// one up gives row 9, cell 198; from row 0, one up gives row 10, cell 220.
			Assert.Equal(Cells(21, 0), Read("0,0:1,0:", 21, 0));
			Assert.Equal(Cells(21), Read("-1,0:", 0, 0));
			Assert.Equal(Cells(0, 198), Read("0,1:0,-1:", 0, 10));
			Assert.Equal(Cells(220), Read("0,-1:", 0, 0));
		}

		[Fact]
		public void TheSecureCodeAndPhraseAreAdded()
		{
			Assert.Equal("X7" + Cells(0) + "phrase", Card.PasswordMatrix.GetPassword("0,0:", 0, 0, true, SecurityGroup.TypeOfSecureCodePosition.InFront, "phrase"));
			Assert.Equal(Cells(0) + "phraseX7", Card.PasswordMatrix.GetPassword("0,0:", 0, 0, true, SecurityGroup.TypeOfSecureCodePosition.AtEnd, "phrase"));
			Assert.Equal(Cells(0), Card.PasswordMatrix.GetPassword("0,0:", 0, 0, false, SecurityGroup.TypeOfSecureCodePosition.AtEnd, ""));
		}
	}
}
