/*
 * Records one number edit at a row and column, keeping the number before the edit and the number
 * after it.
 */
namespace SimpleNumple
{
	internal class NumberChange
	{
		private int row;
		public int Row {
			get { return row; }
		}

		private int col;
		public int Col {
			get { return col; }
		}
		
		private int oldNumber;
		public int OldNumber {
			get { return oldNumber; }
			set { oldNumber = value; }
		}
		
		private int newNumber;
		public int NewNumber {
			get { return newNumber; }
			set { newNumber = value; }
		}

		public NumberChange(int row, int col, int oldNumber, int newNumber)
		{
			this.row = row;
			this.col = col;
			this.oldNumber = oldNumber;
			this.newNumber = newNumber;
		}
	}
}
