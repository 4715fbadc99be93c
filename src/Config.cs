/*
 * Holds the drawing colors shared by board cells and the number selector, built once per instance.
 * Cell state flags are combined bitwise into an index that picks one of eight number brushes.
 */
using System.Drawing;

namespace SimpleNumple
{
	internal class Config
	{
		// Config for both Cell and Selector.
		public const int _NOTSET_ = 0;
		/// <summary>
		/// ASSIGNED, SELECTED and PRESET__ are distinct bits, so OR-ing them gives an index from 0
		/// to 7 into numberBrushs.
		/// </summary>
		public const int ASSIGNED = 1;
		public const int SELECTED = 2;
		public const int PRESET__ = 4;
		public const int HOVER		= 4;
		
		// Colors of exterior area.
		public Brush borderBg = new SolidBrush(Color.FromArgb(255, 102, 102, 102));
		
		// Colors of Cell
		public Brush normalBg = new SolidBrush(Color.FromArgb(255, 204, 204, 204));
		public Brush selectedFg = new SolidBrush(Color.FromArgb(255, 0, 204, 255));
		public Brush smallFg = Brushes.Silver;
		/// <summary>
		/// Alpha 128 makes these backgrounds half transparent, so whatever is painted under them
		/// stays partly visible.
		/// </summary>
		public Brush errorBg = new SolidBrush(Color.FromArgb(128, 255, 0, 0));
		public Brush errorFg = Brushes.White;
		public Brush markedBg = new SolidBrush(Color.FromArgb(128, 221, 255, 221));
		public Brush markedFg = Brushes.Black;
		
		// Colors of Selector
		public Pen selectorBorder = Pens.Gray;
		public Brush selectorFg = new SolidBrush(Color.FromArgb(255, 51, 51, 204));
		public Brush selectorBg = new SolidBrush(Color.FromArgb(255, 204, 204, 153));
		public Brush selectorFgSelected = new SolidBrush(Color.FromArgb(255, 51, 51, 204));
		public Brush selectorBgSelected = new SolidBrush(Color.FromArgb(255, 255, 255, 153));
		public Brush selectorBgHovered = new SolidBrush(Color.FromArgb(255, 255, 255, 221));
		public Brush selectorFgAssigned = new SolidBrush(Color.FromArgb(255, 51, 51, 153));
		public Brush selectorBgAssigned = new SolidBrush(Color.FromArgb(255, 153, 153, 51));
		
		public Brush hintFg = Brushes.Purple;
		
		/// <summary>
		/// Sixteen gray levels are created by the constructor, with a brush and a pen for each
		/// level.
		/// </summary>
		public Brush[] grayBrushs = new SolidBrush[16];
		public Pen[] grayPens = new Pen[16];
		
		public Brush[] numberBrushs = new SolidBrush[8];
		public Brush[] selectorBrushs = new SolidBrush[8];
		
		public Config()
		{
			for (int i = 0; i < 16; i++) {
				// i * 16 + i equals i * 17, which spreads the levels evenly from 0 (black) to 255
				// (white): i = 1 gives 17 and i = 15 gives 255.
				int v = i * 16 + i;
				Color c = Color.FromArgb(255, v, v, v);
				this.grayBrushs[i] = new SolidBrush(c);
				this.grayPens[i] = new Pen(c);
			}
			
			// Each index is a combined flag value, and entry 0 is for a number with none of the
			// flags set.
			this.numberBrushs[0] = new SolidBrush(Color.FromArgb(255, 0, 0, 0));
			this.numberBrushs[1] = new SolidBrush(Color.FromArgb(255, 153, 153, 153));
			this.numberBrushs[2] = new SolidBrush(Color.FromArgb(255, 0, 0, 102));
			this.numberBrushs[3] = new SolidBrush(Color.FromArgb(255, 153, 153, 255));
			this.numberBrushs[4] = new SolidBrush(Color.FromArgb(255, 51, 51, 51));
			this.numberBrushs[5] = new SolidBrush(Color.FromArgb(255, 153, 153, 153));
			this.numberBrushs[6] = new SolidBrush(Color.FromArgb(255, 102, 51, 255));
			this.numberBrushs[7] = new SolidBrush(Color.FromArgb(255, 153, 153, 255));
		}

		public Brush getNumberBrush(bool preset, bool selected, bool assigned)
		{
			// For example, preset and assigned but not selected gives 4 | 0 | 1 = 5, so
			// numberBrushs[5] is returned.
			int i = (preset ? PRESET__ : 0) | (selected ? SELECTED : 0) | (assigned ? ASSIGNED : 0);
			return this.numberBrushs[i];			
		}
	}
}
