/*
 * Tests FormDockHelper against real but hidden WinForms forms, moving them by setting Location.
 * Each test builds a helper over the shared parent and docked fields, acts on a form, and then
 * asserts the docked form's Location or ClientSize. The helper is the only link between the two
 * forms, so any follow, undock or resize the tests see comes from the helper itself.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Xunit;

namespace DockHelper.Tests
{
	/// <summary>
	/// Docks real, unshown forms; setting Location raises Move and LocationChanged as on screen.
	/// </summary>
	public class FormDockHelperTests : IDisposable
	{
		/// <summary>
		/// The parent's top-right corner sits at (500,100), its left edge 100 plus its width 400.
		/// </summary>
		Form parent = NewForm(100, 100, 400, 300);
		Form docked = NewForm(0, 0, 200, 150);

		static Form NewForm(int x, int y, int width, int height)
		{
			// Manual start position keeps the given Location instead of a position chosen by
			// Windows.
			return new Form { StartPosition = FormStartPosition.Manual, Location = new Point(x, y), Size = new Size(width, height) };
		}

		/// <summary>
		/// xUnit makes a new instance for each test, so both forms are fresh every time and are
		/// disposed here.
		/// </summary>
		public void Dispose()
		{
			parent.Dispose();
			docked.Dispose();
		}

		/// <summary>
		/// right and bottom pick the corner; TopRight is expected at (100+400, 100) = (500,100).
		/// </summary>
		[Theory]
		[InlineData(FormDockHelper.DockLocation.TopLeft, 0, 0)]
		[InlineData(FormDockHelper.DockLocation.TopRight, 1, 0)]
		[InlineData(FormDockHelper.DockLocation.BottomLeft, 0, 1)]
		[InlineData(FormDockHelper.DockLocation.BottomRight, 1, 1)]
		public void DocksAtCornerAndFollowsParent(FormDockHelper.DockLocation location, int right, int bottom)
		{
			Assert.True(new FormDockHelper(docked, parent, location).IsDockPossible());
			Assert.Equal(new Point(100 + 400 * right, 100 + 300 * bottom), docked.Location);
			parent.Location = new Point(150, 120);
			Assert.Equal(new Point(150 + 400 * right, 120 + 300 * bottom), docked.Location);
		}

		[Fact]
		public void NoneOrNoParentDocksNothing()
		{
			Assert.False(new FormDockHelper(docked, parent, FormDockHelper.DockLocation.None).IsDockPossible());
			Assert.False(new FormDockHelper(docked, null, FormDockHelper.DockLocation.TopRight).IsDockPossible());
			// The parent moves, yet the docked form stays at (0,0), so a failed dock attaches no
			// handler.
			parent.Location = new Point(150, 120);
			Assert.Equal(new Point(0, 0), docked.Location);
		}

		[Fact]
		public void DockOffsetMovesDockPoint()
		{
			// Corner (500,100) plus offset (10,20) gives (510,120).
			new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight).SetDockOffset(new Point(10, 20));
			Assert.Equal(new Point(510, 120), docked.Location);
		}

		[Fact]
		public void DraggingAwayUndocksAndDroppingNearRedocks()
		{
			new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight);
			// Dragging to (700,400) undocks, so the later parent move does not carry the docked
			// form.
			docked.Location = new Point(700, 400);
			parent.Location = new Point(150, 100);
			Assert.Equal(new Point(700, 400), docked.Location);

			// Dropping near the corner at (550,100) snaps to it, and the next parent move shows
			// the form is docked again.
			docked.Location = new Point(560, 85);
			Assert.Equal(new Point(550, 100), docked.Location);
			parent.Location = new Point(100, 100);
			Assert.Equal(new Point(500, 100), docked.Location);
		}

		[Fact]
		public void SwitchParentFormDocksToNewParent()
		{
			using (var other = NewForm(50, 500, 300, 200))
			{
				// The new parent's top right is 50+300 = 350, and the old parent no longer moves
				// the docked form.
				new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight).SwitchParentForm(other);
				Assert.Equal(new Point(350, 500), docked.Location);
				parent.Location = new Point(150, 120);
				Assert.Equal(new Point(350, 500), docked.Location);
				other.Location = new Point(60, 500);
				Assert.Equal(new Point(360, 500), docked.Location);
			}
		}

		[Fact]
		public void FillToRightReachesScreenEdges()
		{
			var helper = new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight);
			helper.FillToRight(true);
			helper.UpdateLocation();
			var area = Screen.FromControl(parent).WorkingArea;
			Assert.Equal(area.Right, docked.Right);
			Assert.Equal(area.Bottom, docked.Bottom);
		}

		[Fact]
		public void KeepsAspectRatioWithinMaxSize()
		{
			// A 320x180 client is 16:9 and is captured at construction, so width 400 gives height
			// 400*9/16 = 225.
			docked.ClientSize = new Size(320, 180);
			var helper = new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight);
			docked.ClientSize = new Size(400, 180);
			helper.UpdateMaxSize(new Size(640, 480));
			Assert.Equal(new Size(400, 225), docked.ClientSize);

			docked.ClientSize = new Size(300, 300);
			// This captures a new 1:1 ratio, and max height 400 then caps the square at 400x400.
			helper.UpdateAspectRatio();
			docked.ClientSize = new Size(1000, 300);
			helper.UpdateMaxSize(new Size(640, 400));
			Assert.Equal(new Size(400, 400), docked.ClientSize);

			helper.SetKeepAspectRatio(false);
			docked.ClientSize = new Size(400, 300);
			helper.UpdateMaxSize(new Size(500, 500));
			Assert.Equal(new Size(400, 300), docked.ClientSize);
		}

		[Fact]
		public void ResizeToFitScreenShowsDockedFormFully()
		{
			var area = Screen.FromControl(parent).WorkingArea;
			// The parent's right edge ends 292 pixels from the working area, too narrow for a
			// 400-wide client.
			parent.Location = new Point(area.Right - 700, area.Top + 100);
			parent.Width = 408;
			docked.ClientSize = new Size(400, 300);
			var helper = new FormDockHelper(docked, parent, FormDockHelper.DockLocation.TopRight);
			int width = docked.Width;
			helper.ResizeToFitScreen();
			Assert.True(area.Contains(docked.Bounds));
			Assert.True(docked.Width < width);
			// Exact 4:3 gives 0, and one pixel off in height or width shifts the value by 4 or 3.
			Assert.InRange(docked.ClientSize.Width * 3 - docked.ClientSize.Height * 4, -8, 8);
		}
	}
}
