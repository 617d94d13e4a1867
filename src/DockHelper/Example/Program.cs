using System;
using System.Windows.Forms;
using System.Drawing;
using DockHelper;

namespace Example
{
	/// <summary>
	/// Shows a parent form with a form docked at its top right corner.
	/// </summary>
	static class Program
	{
		[STAThread]
		static void Main()
		{
			var parent = new Form { Text = "Parent", StartPosition = FormStartPosition.Manual, Location = new Point(100, 100), Size = new Size(400, 300) };
			var docked = new Form { Text = "Docked", StartPosition = FormStartPosition.Manual, Size = new Size(200, 150) };
			// No reference is kept; the handlers hooked on both forms keep the helper alive.
			new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight);
			// The helper has already placed the docked form at (500,100).
			parent.Shown += (sender, e) => docked.Show();
			Application.Run(parent);
		}
	}
}
