using System.Windows.Forms;

namespace SimpleNumple
{
	internal static class Program
	{
		/// <summary>
		/// Runs the main form, which starts generating its first problem when it is loaded.
		/// </summary>
		private static void Main()
		{
			Application.Run(new MainForm());
		}
	}
}
