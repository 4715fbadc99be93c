namespace SimpleNumple
{
	/// <summary>
	/// Candidate number for the target cell.
	/// </summary>
	internal class Hint
	{
		/// <summary>
		/// Row and column are read from the cell at call time rather than copied.
		/// </summary>
		private Cell cell;
		private int number;

		public int Row {
			get { return cell.Row; }
		}
		
		public int Col {
			get { return cell.Col; }
		}
		
		public int Number {
			get { return number; }
		}
		
		/// <param name="cell">Target cell.</param>
		/// <param name="number">Candidate number.</param>
		public Hint(Cell cell, int number)
		{
			this.cell = cell;
			this.number = number;
		}
	}
}
