/*
 * Records a grid position together with a pixel rectangle and three display flags for hover,
 * selection and hints, which clear() resets together.
 */
using System.Drawing;

namespace SimpleNumple
{
	internal class Field
	{
		private int row;
		public int Row {
			get { return row; }
		}
		
		private int col;
		public int Col {
			get { return col; }
		}

		private Rectangle rc = new Rectangle();

		public Field(int row, int col)
		{
			this.row = row;
			this.col = col;
		}
		
		private bool hovered;
		public bool Hovered {
			get { return hovered; }
			set { hovered = value; }
		}
		
		public void setBounds(int x, int y, int width, int height)
		{
			this.rc.X = x;
			this.rc.Y = y;
			this.rc.Width = width;
			this.rc.Height = height;
		}
		
		public Rectangle getBounds()
		{
			// Rectangle is a struct, so callers get a copy, and only setBounds changes the stored
			// bounds.
			return this.rc;
		}
		
		private bool selected;
		public bool Selected {
			get { return selected; }
			set { selected = value; }
		}

		private bool useHint;
		public bool UseHint {
			get { return useHint; }
			set { useHint = value; }
		}
		
		/// <summary>
		/// Row, column and bounds are kept, and only the flags are reset.
		/// </summary>
		public void clear()
		{
			this.hovered = false;
			this.selected = false;
			this.useHint = false;
		}
	}
}
