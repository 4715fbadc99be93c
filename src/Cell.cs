using System.Collections.Generic;

namespace SimpleNumple
{
	internal class Cell
	{
		// The Board instance with which this Cell associated.
		Board board;
		
		// absolute position on 9x9 Board.
		private int row, col;
		public int Row { get { return row; } }
		public int Col { get { return col; } }
		
		// False when the user selected number from the key pad,
		// true when the cell has a number as a quiz. Such cells
		// cannot change their assigned number in the game.
		private bool preset;
		
		// The number user assigned. When zero, no number has been assigned yet.
		private int number;
		public int Number {
			get { return number; }
			set { number = value; }
		}
		
		/// <summary>
		/// Stays false until set through Just.
		/// </summary>
		private bool just;
		
		private int tryNumber;
		public int TryNumber {
			get { return tryNumber; }
			set { tryNumber = value; }
		}

		/// <summary>
		/// Three position slots set by index; n must be 0, 1 or 2 or the array access throws.
		/// </summary>
		private int[] blockPos = new int[3];
		public void setBlockPos(int n, int pos) { blockPos[n] = pos; }
		public int getBlockPos(int n) { return blockPos[n]; }
		
		public bool Preset {
			get { return preset; }
			set { preset = value; }
		}
		
		public bool Just {
			get { return just; }
			set { just = value; }
		}
		
		private bool marked;
		public bool Marked {
			get { return marked; }
			set { marked = value; }
		}
		
		private bool errored;
		public bool Errored {
			get { return errored; }
			set { errored = value; }
		}
		
		private bool[] forbiddens;				// Forbidden numbers.
		
		public Cell(Board board, int row, int col)
		{
			this.board = board;
			this.row = row;
			this.col = col;
			// One flag per number 1..MaxNumber, stored at index number - 1.
			this.forbiddens = new bool[board.MaxNumber];
		}
		
		public void clearForbiddens()
		{
			for (int i = 0; i < this.forbiddens.Length; i++) {
				this.forbiddens[i] = false;
			}
		}
		public void setForbidden(int n)
		{
			// Zero means no number, so it is ignored instead of indexing -1.
			if (n > 0) {
				forbiddens[n - 1] = true;
			}
		}
		public bool isForbidden(int n)
		{
			// Zero is never forbidden, since it stands for an empty cell.
			if (n == 0) return false;
			return forbiddens[n - 1];
		}
		
		/// <summary>
		/// Returns the numbers not forbidden in ascending order, e.g. with 3 and 7 forbidden out of
		/// 9, gives 1,2,4,5,6,8,9.
		/// </summary>
		public List<int> getAvailables()
		{
			List<int> available = new List<int>();
			for (int i = 0; i < forbiddens.Length; i++) {
				if (!forbiddens[i]) available.Add(i + 1);
			}
			return available;
		}
	}
}
