using System.Diagnostics;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace SimpleNumple.Tests
{
	/// <summary>
	/// The jobs of the game, driven through the form's own methods as its menus and mouse call them.
	/// </summary>
	public class MainFormTests
	{
		/// <summary>
		/// Runs the form's messages until the problem being generated is shown.
		/// </summary>
		private static void waitForProblem(MainForm form)
		{
			Stopwatch watch = Stopwatch.StartNew();
			while (form.generating != null && watch.ElapsedMilliseconds < 60000) {
				Application.DoEvents();
				Thread.Sleep(10);
			}
			Assert.Null(form.generating);
		}
		
		/// <summary>
		/// Shows a form as the program starts it and waits for its first problem.
		/// </summary>
		private static MainForm start()
		{
			MainForm form = new MainForm();
			form.Show();
			waitForProblem(form);
			return form;
		}
		
		/// <summary>
		/// A problem: only givens, at least half the cells blank, no clash, exactly one solution.
		/// </summary>
		private static void assertProblem(Board board)
		{
			for (int row = 0; row < board.MaxNumber; row++) {
				for (int col = 0; col < board.MaxNumber; col++) {
					Assert.Equal(board.getNumber(row, col) > 0, board.isPreset(row, col));
					Assert.False(board.isErrored(row, col));
				}
			}
			Assert.True(board.Blank >= board.Count / 2);
			Assert.Equal(1, board.doBackTrack(0, false));
		}
		
		/// <summary>
		/// The numbers on the board, row by row.
		/// </summary>
		private static int[,] numbers(Board board)
		{
			int[,] result = new int[board.MaxNumber, board.MaxNumber];
			for (int row = 0; row < board.MaxNumber; row++) {
				for (int col = 0; col < board.MaxNumber; col++) {
					result[row, col] = board.getNumber(row, col);
				}
			}
			return result;
		}
		
		/// <summary>
		/// The place, row * 9 + column, of the first blank cell.
		/// </summary>
		private static int firstBlank(Board board)
		{
			int place = 0;
			while (board.getNumber(place / 9, place % 9) != 0) place++;
			return place;
		}
		
		/// <summary>
		/// The one solution of a problem, found by the board's own search and then cleared away.
		/// </summary>
		private static int[,] solution(Board board)
		{
			board.doBackTrack(0, true);
			int[,] result = numbers(board);
			board.clear();
			return result;
		}
		
		[Fact]
		public void startShowsAnEasyProblem()
		{
			using (MainForm form = new MainForm()) {
				form.Show();
				Assert.NotNull(form.generating);
				Assert.Contains("generating", form.Text);
				waitForProblem(form);
				Assert.Equal("SimpleNumple", form.Text);
				assertProblem(form.board);
			}
		}
		
		[Fact]
		public void newHardMakesAProblem()
		{
			using (MainForm form = start()) {
				form.newProblem(true);
				waitForProblem(form);
				assertProblem(form.board);
			}
			// Digging leaves solv the counts and flags of the dug board, not of the search's last step.
			Board board = new Board(3);
			board.doBackTrack(0, true);
			object blank = typeof(Board).GetMethod("dig", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(board, new object[] { 0 });
			Assert.Equal(blank, board.Blank);
		}
		
		/// <summary>
		/// Whether Intterupt was called on the board since its makeProblem began.
		/// </summary>
		private static bool interrupted(Board board)
		{
			return (bool) typeof(Board).GetField("interrupt", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(board);
		}
		
		[Fact]
		public void newOrCloseWhileGeneratingStopsIt()
		{
			MainForm form = start();
			form.newProblem(true);
			Board first = form.generating;
			Thread firstWorker = form.worker;
			Thread.Sleep(100);
			form.newProblem(false);
			Assert.True(firstWorker.Join(5000));
			Assert.True(interrupted(first));
			waitForProblem(form);
			Assert.NotSame(first, form.board);
			
			form.newProblem(true);
			Board last = form.generating;
			Thread.Sleep(100);
			form.Close();
			Assert.True(interrupted(last));
		}
		
		[Fact]
		public void selectMarksBoxRowAndColumnAndClickOutsideClearsThem()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				int blank = firstBlank(board);
				form.selectCell(blank / 9, blank % 9);
				for (int row = 0; row < 9; row++) {
					for (int col = 0; col < 9; col++) {
						bool box = row / 3 == blank / 9 / 3 && col / 3 == blank % 9 / 3;
						Assert.Equal(row == blank / 9 || col == blank % 9 || box, board.isMarked(row, col));
					}
				}
				
				form.selectCell(-1, -1);
				int[,] before = numbers(board);
				form.pick(1);
				Assert.Equal(before, numbers(board));
				for (int row = 0; row < board.MaxNumber; row++) {
					for (int col = 0; col < board.MaxNumber; col++) {
						Assert.False(board.isMarked(row, col));
					}
				}
			}
		}
		
		[Fact]
		public void pickPlacesErasesAndFlagsClashesButLeavesPresets()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				// A blank cell and a given in its row.
				int row = 0, col = 0, given = -1;
				for (int i = 0; given < 0; i++) {
					row = i / 9;
					col = i % 9;
					if (board.getNumber(row, col) != 0) continue;
					for (int c = 0; c < 9; c++) {
						if (board.isPreset(row, c)) given = c;
					}
				}
				int number = board.getNumber(row, given);
				
				form.selectCell(row, col);
				form.pick(number);
				Assert.Equal(number, board.getNumber(row, col));
				Assert.True(board.isErrored(row, col));
				Assert.True(board.isErrored(row, given));
				
				form.pick(number);
				Assert.Equal(0, board.getNumber(row, col));
				Assert.False(board.isErrored(row, given));
				
				form.selectCell(row, given);
				form.pick(number % board.MaxNumber + 1);
				Assert.Equal(number, board.getNumber(row, given));
			}
		}
		
		[Fact]
		public void placingTheSolutionSaysSolvedAndLeavesNoHint()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				int[,] answer = solution(board);
				for (int row = 0; row < board.MaxNumber; row++) {
					for (int col = 0; col < board.MaxNumber; col++) {
						if (board.getNumber(row, col) != 0) continue;
						Assert.DoesNotContain("solved", form.Text);
						form.selectCell(row, col);
						form.pick(answer[row, col]);
					}
				}
				Assert.Contains("solved", form.Text);
				form.showHint();
				Assert.Null(form.hint);
				Assert.Contains("no hint", form.Text);
			}
		}
		
		[Fact]
		public void undoPutsBackTheOldNumberUntilNoneIsLeft()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				int blank = firstBlank(board);
				form.selectCell(blank / 9, blank % 9);
				form.pick(1);
				form.pick(2);
				form.undo();
				Assert.Equal(1, board.getNumber(blank / 9, blank % 9));
				form.undo();
				Assert.Equal(0, board.getNumber(blank / 9, blank % 9));
				form.undo();
				Assert.Equal(0, board.getNumber(blank / 9, blank % 9));
				
				// A new problem starts with no steps to undo.
				form.pick(3);
				form.pick(4);
				form.newProblem(false);
				waitForProblem(form);
				int[,] before = numbers(form.board);
				form.undo();
				Assert.Equal(before, numbers(form.board));
			}
		}
		
		[Fact]
		public void hintNamesABlankCellAndItsNumberInTheSolution()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				int[,] answer = solution(board);
				form.showHint();
				Assert.Equal(0, board.getNumber(form.hint.Row, form.hint.Col));
				Assert.Equal(answer[form.hint.Row, form.hint.Col], form.hint.Number);
				
				// Only the backtrack search finds a hint on an empty board, and it leaves the board's counts.
				form.board = new Board(3);
				form.showHint();
				Assert.NotNull(form.hint);
				Assert.Equal(form.board.Count, form.board.Blank);
			}
		}
		
		[Fact]
		public void clearLeavesOnlyTheGivensAndNothingToUndo()
		{
			using (MainForm form = start()) {
				Board board = form.board;
				int[,] givens = numbers(board);
				int blank = firstBlank(board);
				form.selectCell(blank / 9, blank % 9);
				form.pick(1);
				form.pick(2);
				form.clearBoard();
				Assert.Equal(givens, numbers(board));
				form.undo();
				Assert.Equal(givens, numbers(board));
			}
		}
	}
}
