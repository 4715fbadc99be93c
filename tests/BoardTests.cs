using Xunit;

namespace SimpleNumple.Tests
{
	/// <summary>
	/// The rules that hints and clash marks rest on.
	/// </summary>
	public class BoardTests
	{
		[Fact]
		public void aCellWithOneOpenNumberIsHintedWithoutPickup()
		{
			Board board = new Board(3);
			Assert.Null(board.getHint(false, false));
			for (int col = 0; col < 8; col++) {
				board.setNumber(0, col, col + 1);
			}
			Hint hint = board.getHint(false, false);
			Assert.Equal(0, hint.Row);
			Assert.Equal(8, hint.Col);
			Assert.Equal(9, hint.Number);
		}
		
		[Fact]
		public void pickupFindsTheOnlyPlaceForADigit()
		{
			// The 1s in rows 1 and 2 and columns 1 and 2 leave 1 one place in the top left box.
			Board board = new Board(3);
			board.setNumber(1, 3, 1);
			board.setNumber(2, 6, 1);
			board.setNumber(3, 1, 1);
			board.setNumber(6, 2, 1);
			Assert.Null(board.getHint(false, false));
			Hint hint = board.getHint(true, false);
			Assert.Equal(0, hint.Row);
			Assert.Equal(0, hint.Col);
			Assert.Equal(1, hint.Number);
		}
		
		[Fact]
		public void checkErrorFlagsTheSameNumberTwiceInARowColumnOrBox()
		{
			// Pairs of places for two 5s: in one row, one column, one box, and in none of them.
			int[][] pairs = { new[] { 0, 0, 0, 8 }, new[] { 0, 0, 8, 0 }, new[] { 0, 0, 2, 2 }, new[] { 0, 0, 1, 3 } };
			foreach (int[] pair in pairs) {
				Board board = new Board(3);
				board.setNumber(pair[0], pair[1], 5);
				board.setNumber(pair[2], pair[3], 5);
				bool clash = pair[3] != 3;
				Assert.Equal(clash, board.isErrored(pair[0], pair[1]));
				Assert.Equal(clash, board.isErrored(pair[2], pair[3]));
			}
		}
	}
}
