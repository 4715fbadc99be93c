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
	}
}
