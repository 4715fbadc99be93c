using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SimpleNumple
{
	/// <summary>
	/// The game window: draws the board and generates new problems on a worker thread.
	/// Messages go to the title.
	/// </summary>
	internal class MainForm : Form
	{
		private const string Title = "SimpleNumple";
		private const int CellSize = 40;
		private const int Border = 10;
		
		private Config config = new Config();
		private MenuStrip menu = new MenuStrip();
		private Font bigFont = new Font(FontFamily.GenericSansSerif, 18);
		private StringFormat centered = new StringFormat();
		
		/// <summary>
		/// The board shown, and the one being generated (null when none is).
		/// </summary>
		internal Board board = new Board(3);
		internal Board generating;
		internal Thread worker;
		
		private Field[,] fields;
		
		public MainForm()
		{
			this.Text = Title;
			this.DoubleBuffered = true;
			this.centered.Alignment = StringAlignment.Center;
			this.centered.LineAlignment = StringAlignment.Center;
			
			ToolStripMenuItem game = new ToolStripMenuItem("Game");
			game.DropDownItems.Add("New Easy", null, (sender, e) => newProblem(false));
			game.DropDownItems.Add("New Hard", null, (sender, e) => newProblem(true));
			this.menu.Items.Add(game);
			this.MainMenuStrip = this.menu;
			this.Controls.Add(this.menu);
			
			int size = this.board.MaxNumber;
			int top = this.menu.Height + Border;
			this.fields = new Field[size, size];
			for (int row = 0; row < size; row++) {
				for (int col = 0; col < size; col++) {
					this.fields[row, col] = new Field(row, col);
					this.fields[row, col].setBounds(Border + col * CellSize, top + row * CellSize, CellSize, CellSize);
				}
			}
			this.ClientSize = new Size(Border * 2 + size * CellSize, top + Border + size * CellSize);
		}
		
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			newProblem(false);
		}
		
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (this.generating != null) {
				this.generating.Intterupt();
				this.worker.Join();
			}
			base.OnFormClosing(e);
		}
		
		/// <summary>
		/// Starts generating a new problem on a worker thread, stopping one still being generated.
		/// </summary>
		/// <param name="usePickup">True for a hard problem that needs the pickup search.</param>
		public void newProblem(bool usePickup)
		{
			if (this.generating != null) this.generating.Intterupt();
			Board next = new Board(3);
			this.generating = next;
			this.Text = Title + " - generating a new problem...";
			this.worker = new Thread(() => {
				next.makeProblem(next.Count / 2, usePickup);
				this.BeginInvoke(new Action(() => showProblem(next)));
			});
			this.worker.IsBackground = true;
			this.worker.Start();
		}
		
		/// <summary>
		/// Shows a finished problem, unless another has been asked for since it was started.
		/// </summary>
		private void showProblem(Board next)
		{
			if (next != this.generating) return;
			this.generating = null;
			this.board = next;
			foreach (Field f in this.fields) f.clear();
			this.Text = Title;
			Invalidate();
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(this.config.borderBg, this.ClientRectangle);
			foreach (Field f in this.fields) {
				Rectangle rc = f.getBounds();
				int number = this.board.getNumber(f.Row, f.Col);
				g.FillRectangle(this.config.normalBg, rc);
				g.DrawRectangle(this.config.grayPens[8], rc);
				if (number > 0) {
					bool assigned = this.board.getAssigned(number) >= this.board.MaxNumber;
					Brush fg = this.config.getNumberBrush(this.board.isPreset(f.Row, f.Col), f.Selected, assigned);
					g.DrawString(number.ToString(), this.bigFont, fg, rc, this.centered);
				}
			}
			// Box borders over the cell lines.
			int unit = this.board.BasicUnit;
			for (int i = 0; i < unit; i++) {
				for (int j = 0; j < unit; j++) {
					Rectangle first = this.fields[i * unit, j * unit].getBounds();
					g.DrawRectangle(this.config.grayPens[0], first.X, first.Y, unit * CellSize, unit * CellSize);
				}
			}
		}
	}
}
