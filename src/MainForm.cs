using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace SimpleNumple
{
	/// <summary>
	/// The game window: draws the board and a number picker beside it, plays the user's numbers
	/// with undo, hints and clear, and generates new problems on a worker thread. Messages go to
	/// the title.
	/// </summary>
	internal class MainForm : Form
	{
		private const string Title = "SimpleNumple";
		private const int CellSize = 40;
		private const int Border = 10;
		
		private Config config = new Config();
		private MenuStrip menu = new MenuStrip();
		private Font bigFont = new Font(FontFamily.GenericSansSerif, 18);
		private Font smallFont = new Font(FontFamily.GenericSansSerif, 7);
		private Pen selectedPen;
		private StringFormat centered = new StringFormat();
		
		/// <summary>
		/// The board shown, and the one being generated (null when none is).
		/// </summary>
		internal Board board = new Board(3);
		internal Board generating;
		internal Thread worker;
		/// <summary>
		/// The hint shown until the next action, or null.
		/// </summary>
		internal Hint hint;
		
		private Field[,] fields;
		/// <summary>
		/// The number picker: the field at row r and column c picks r * BasicUnit + c + 1.
		/// </summary>
		private Field[,] selectors;
		private Field selected;
		private Stack<NumberChange> changes = new Stack<NumberChange>();
		
		public MainForm()
		{
			this.Text = Title;
			this.DoubleBuffered = true;
			this.centered.Alignment = StringAlignment.Center;
			this.centered.LineAlignment = StringAlignment.Center;
			this.selectedPen = new Pen(this.config.selectedFg, 2);
			
			ToolStripMenuItem game = new ToolStripMenuItem("Game");
			game.DropDownItems.Add("New Easy", null, (sender, e) => newProblem(false));
			game.DropDownItems.Add("New Hard", null, (sender, e) => newProblem(true));
			// Mono drops the shortcut given to the constructor, so it is set as a property.
			game.DropDownItems.Add(new ToolStripMenuItem("Undo", null, (sender, e) => undo()) { ShortcutKeys = Keys.Control | Keys.Z });
			game.DropDownItems.Add("Hint", null, (sender, e) => showHint());
			game.DropDownItems.Add("Clear", null, (sender, e) => clearBoard());
			this.menu.Items.Add(game);
			this.MainMenuStrip = this.menu;
			this.Controls.Add(this.menu);
			
			int size = this.board.MaxNumber;
			int top = this.menu.Height + Border;
			int unit = this.board.BasicUnit;
			this.fields = layout(size, Border, top);
			this.selectors = layout(unit, Border * 2 + size * CellSize, top);
			this.ClientSize = new Size(Border * 3 + (size + unit) * CellSize, top + Border + size * CellSize);
		}
		
		/// <summary>
		/// A size x size square of fields, CellSize each, with its top left corner at left, top.
		/// </summary>
		private static Field[,] layout(int size, int left, int top)
		{
			Field[,] square = new Field[size, size];
			for (int row = 0; row < size; row++) {
				for (int col = 0; col < size; col++) {
					square[row, col] = new Field(row, col);
					square[row, col].setBounds(left + col * CellSize, top + row * CellSize, CellSize, CellSize);
				}
			}
			return square;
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
			setMessage("");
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
			this.selected = null;
			this.changes.Clear();
			clearHint();
			Invalidate();
		}
		
		/// <summary>
		/// Takes away what the last action showed: the hint and the message in the title.
		/// </summary>
		private void clearHint()
		{
			if (this.hint != null) this.fields[this.hint.Row, this.hint.Col].UseHint = false;
			this.hint = null;
			setMessage("");
		}
		
		/// <summary>
		/// Puts a message after the title; while a problem is being generated, that is said instead.
		/// </summary>
		private void setMessage(string message)
		{
			this.Text = Title + (this.generating != null ? " - generating a new problem..." : message);
		}
		
		/// <summary>
		/// Selects a cell and marks its box, row and column; a negative row clears both.
		/// </summary>
		public void selectCell(int row, int col)
		{
			clearHint();
			if (this.selected != null) this.selected.Selected = false;
			this.selected = row < 0 ? null : this.fields[row, col];
			if (this.selected != null) this.selected.Selected = true;
			this.board.setMark(row, col);
			Invalidate();
		}
		
		/// <summary>
		/// Puts the number into the selected cell, or empties it when it holds that number already.
		/// A preset cell, or no selection, is left as it is.
		/// </summary>
		public void pick(int number)
		{
			clearHint();
			if (this.selected == null || this.board.isPreset(this.selected.Row, this.selected.Col)) return;
			int row = this.selected.Row;
			int col = this.selected.Col;
			int old = this.board.getNumber(row, col);
			int next = old == number ? 0 : number;
			this.board.setNumber(row, col, next);
			this.changes.Push(new NumberChange(row, col, old, next));
			if (this.board.isComplete()) setMessage(" - solved!");
			Invalidate();
		}
		
		/// <summary>
		/// Puts back the number that the last change replaced; with no change left, does nothing.
		/// </summary>
		public void undo()
		{
			clearHint();
			if (this.changes.Count == 0) return;
			NumberChange change = this.changes.Pop();
			this.board.setNumber(change.Row, change.Col, change.OldNumber);
			Invalidate();
		}
		
		/// <summary>
		/// Shows a hint in its cell, or says in the title that there is none.
		/// </summary>
		public void showHint()
		{
			clearHint();
			this.hint = this.board.getHint(true, true);
			if (this.hint == null) {
				setMessage(" - no hint");
			} else {
				this.fields[this.hint.Row, this.hint.Col].UseHint = true;
			}
			Invalidate();
		}
		
		/// <summary>
		/// Removes every number the user put, leaving the givens, and the steps to undo.
		/// </summary>
		public void clearBoard()
		{
			clearHint();
			this.board.clear();
			this.changes.Clear();
			Invalidate();
		}
		
		protected override void OnMouseClick(MouseEventArgs e)
		{
			base.OnMouseClick(e);
			foreach (Field f in this.selectors) {
				if (f.getBounds().Contains(e.Location)) {
					pick(f.Row * this.board.BasicUnit + f.Col + 1);
					return;
				}
			}
			foreach (Field f in this.fields) {
				if (f.getBounds().Contains(e.Location)) {
					selectCell(f.Row, f.Col);
					return;
				}
			}
			selectCell(-1, -1);
		}
		
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			hover(e.Location);
		}
		
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			hover(new Point(-1, -1));
		}
		
		/// <summary>
		/// Sets Hovered on the picker's field under the point, and repaints when that changes.
		/// </summary>
		private void hover(Point point)
		{
			foreach (Field f in this.selectors) {
				bool hovered = f.getBounds().Contains(point);
				if (f.Hovered != hovered) Invalidate();
				f.Hovered = hovered;
			}
		}
		
		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			g.FillRectangle(this.config.borderBg, this.ClientRectangle);
			int unit = this.board.BasicUnit;
			int small = CellSize / unit;
			foreach (Field f in this.fields) {
				Rectangle rc = f.getBounds();
				int number = this.board.getNumber(f.Row, f.Col);
				bool errored = this.board.isErrored(f.Row, f.Col);
				g.FillRectangle(this.config.normalBg, rc);
				if (this.board.isMarked(f.Row, f.Col)) g.FillRectangle(this.config.markedBg, rc);
				if (errored) g.FillRectangle(this.config.errorBg, rc);
				g.DrawRectangle(this.config.grayPens[8], rc);
				if (number > 0) {
					bool assigned = this.board.getAssigned(number) >= this.board.MaxNumber;
					Brush fg = errored ? this.config.errorFg : this.config.getNumberBrush(this.board.isPreset(f.Row, f.Col), f.Selected, assigned);
					g.DrawString(number.ToString(), this.bigFont, fg, rc, this.centered);
				} else if (f.UseHint) {
					g.DrawString(this.hint.Number.ToString(), this.bigFont, this.config.hintFg, rc, this.centered);
				} else {
					// The numbers still open to a blank cell, each in its place of a small grid.
					for (int m = 1; m <= this.board.MaxNumber; m++) {
						if (this.board.isForbidden(f.Row, f.Col, m)) continue;
						Rectangle place = new Rectangle(rc.X + (m - 1) % unit * small, rc.Y + (m - 1) / unit * small, small, small);
						g.DrawString(m.ToString(), this.smallFont, this.config.smallFg, place, this.centered);
					}
				}
			}
			// Box borders over the cell lines.
			for (int i = 0; i < unit; i++) {
				for (int j = 0; j < unit; j++) {
					Rectangle first = this.fields[i * unit, j * unit].getBounds();
					g.DrawRectangle(this.config.grayPens[0], first.X, first.Y, unit * CellSize, unit * CellSize);
				}
			}
			if (this.selected != null) {
				Rectangle rc = this.selected.getBounds();
				g.DrawRectangle(this.selectedPen, rc.X + 1, rc.Y + 1, rc.Width - 2, rc.Height - 2);
			}
			
			int selectedNumber = this.selected == null ? 0 : this.board.getNumber(this.selected.Row, this.selected.Col);
			foreach (Field f in this.selectors) {
				Rectangle rc = f.getBounds();
				int number = f.Row * unit + f.Col + 1;
				bool assigned = this.board.getAssigned(number) >= this.board.MaxNumber;
				f.Selected = number == selectedNumber;
				Brush bg = f.Selected ? this.config.selectorBgSelected : f.Hovered ? this.config.selectorBgHovered : assigned ? this.config.selectorBgAssigned : this.config.selectorBg;
				Brush fg = f.Selected ? this.config.selectorFgSelected : assigned ? this.config.selectorFgAssigned : this.config.selectorFg;
				g.FillRectangle(bg, rc);
				g.DrawRectangle(this.config.selectorBorder, rc);
				g.DrawString(number.ToString(), this.bigFont, fg, rc, this.centered);
			}
		}
	}
}
