/*
 * Keeps one form positioned at a corner of another form and optionally constrains its client size
 * to a fixed aspect ratio. The constructor records the docked form's starting aspect ratio,
 * attaches to the parent through SwitchParentForm and hooks the docked form's events. Each parent
 * Move calls UpdateLocation, which puts the docked form at the chosen corner plus an offset. When
 * the docked form itself moves, it stays docked only while its top-left corner is near that point.
 * When a resize ends, the aspect ratio and any maximum size set through UpdateMaxSize are applied
 * again.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DockHelper
{
	/// <summary>
	/// Helper class to dock two forms on top of eachother.
	/// </summary>
	public class FormDockHelper
	{
		/// <summary>
		/// None makes SwitchParentForm return early, so no parent is attached and docking never
		/// happens.
		/// </summary>
		public enum DockLocation {TopLeft, TopRight, BottomLeft, BottomRight, None}

		Form dockedForm;
		Form parentForm;
		DockLocation lastLocation;
		bool isDockPossible;
		Point dockOffset;
		/// <summary>
		/// Client width divided by client height, taken when the helper is built or when
		/// UpdateAspectRatio is called.
		/// </summary>
		double aspectRatio;
		bool keepAspect;
		/// <summary>
		/// Zero in either maximum means no size limit is applied by UpdateSize.
		/// </summary>
		int maxWidth;
		int maxHeight;
		bool fillToRight = false;


		public FormDockHelper(Form dockedForm, Form parentForm, DockLocation location, bool keepAspect=true)
		{
			this.dockedForm = dockedForm;
			// Left null so that SwitchParentForm skips its "same parent" early return and always
			// subscribes to the given parent.
			this.parentForm = null;
			this.lastLocation = location;
			this.isDockPossible = false;
			this.keepAspect = keepAspect;
			this.dockOffset = new Point(0, 0);
			this.fillToRight = false;
			maxWidth = 0;
			maxHeight = 0;
			aspectRatio = (double)dockedForm.ClientSize.Width / (double)dockedForm.ClientSize.Height;


			SwitchParentForm(parentForm);
			dockedForm.LocationChanged += DockedForm_LocationChanged;
			dockedForm.SizeChanged += DockedForm_SizeChanged;
			dockedForm.ResizeEnd += DockedForm_ResizeEnd;
			dockedForm.Shown += DockedForm_Shown;
		}


		public void FillToRight(bool val)
        {
			fillToRight = val;
        }
		
		/// <summary>
		/// Switches the parentForm to be re-docked to.
		/// </summary>
		/// <param name="newForm">New form to re-dock to.</param>
		public void SwitchParentForm(Form newForm)
		{
			if (lastLocation == DockLocation.None) return;

			if (parentForm != null) {
				if (parentForm.Equals(newForm)) return;
				// Unhooks the old parent so that its later moves no longer drag the docked form.
				parentForm.Move -= ParentForm_Move;
			}

			parentForm = newForm;

			if (parentForm != null) {
				isDockPossible = true;
				parentForm.Move += ParentForm_Move;
				UpdateLocation();
			} else {
				isDockPossible = false;
			}
		}

		private void DockedForm_ResizeEnd(object sender, EventArgs e)
		{
			UpdateSize(maxWidth, maxHeight);
		}

        private void DockedForm_Shown(object sender, EventArgs e)
        {
            DockedForm_LocationChanged(sender, e);
        }

        private void UpdateSize(int maxWidth, int maxHeight)
		{
			if (!keepAspect) return;
			var size = dockedForm.ClientSize;

			// Example: ratio 1.5, client 300x250 (ratio 1.2) and maximum 240x180. The height first
			// becomes 200. Because the width exceeds 240, the size becomes 240x160. A height of
			// 160 is within 180, so 240x160 is kept.
			if ((double)size.Width / (double)size.Height != aspectRatio || maxWidth != 0 && maxHeight != 0 && ((size.Height > maxHeight) || (size.Width > maxWidth)))
			{
				size.Height = (int)(size.Width / aspectRatio);
				if (maxWidth != 0 && maxHeight != 0)
				{
					if (size.Width > maxWidth)
					{
						size.Width = maxWidth;
						size.Height = (int)(maxWidth / aspectRatio);
					}
					if (size.Height > maxHeight)
					{
						size.Width = (int)(maxHeight * aspectRatio);
						size.Height = maxHeight;
					}
				}
			}
			dockedForm.ClientSize = size;
		}

		private void DockedForm_SizeChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Called when dockedForm moves to determine if user still wants to dock window
		/// </summary>
		private void DockedForm_LocationChanged(object sender, EventArgs e)
		{
			if (!IsDockPossible()) return;

			Point pos = CalculateDockLocation();
			// A 32x32 box centred on the dock point. Rectangle.Contains excludes the right and
			// bottom edges, so the corner must lie within -16 to +15 pixels on each axis.
			Rectangle attractArea = new Rectangle(pos.X - 16, pos.Y - 16, 32, 32);
			if (attractArea.Contains(dockedForm.Location))
			{
				isDockPossible = true;
				UpdateLocation();
			}
			else
			{
				// Once the user drags the form away, the cleared flag stops UpdateLocation from
				// pulling it back when the parent moves.
				isDockPossible = false;
			}
		}

		public void SetDockOffset(Point offset)
		{
			dockOffset = offset;
			UpdateLocation();
		}

		private Point CalculateDockLocation(Form parent, Point dockOffset)
		{
			Point newPos = new Point(0, 0);
			if (parent == null) return newPos;

			switch (lastLocation)
			{
				case DockLocation.TopLeft:
					newPos = new Point(parent.Location.X + dockOffset.X, parent.Location.Y + dockOffset.Y);
					break;
				case DockLocation.TopRight:
					// Right-hand positions use the parent's outer width, so the docked form's left
					// edge sits on the parent's right edge.
					newPos = new Point(parent.Location.X + parent.Size.Width + dockOffset.X, parent.Location.Y + dockOffset.Y);
					break;
				case DockLocation.BottomLeft:
					newPos = new Point(parent.Location.X + dockOffset.X, parent.Location.Y + parent.Size.Height + dockOffset.Y);
					break;
				case DockLocation.BottomRight:
					newPos = new Point(parent.Location.X + parent.Size.Width + dockOffset.X, parent.Location.Y + parent.Size.Height + dockOffset.Y);
					break;
			}

			return newPos;
		}

		/// <summary>
		/// Calculates the approximate coordinates this window should be docked to to make it appear it is part of the parent.
		/// </summary>
		private Point CalculateDockLocation()
		{
			return CalculateDockLocation(parentForm, dockOffset);
		}

		private void ParentForm_Move(object sender, EventArgs e)
		{
			UpdateLocation();
		}

		/// <summary>
		/// Positions dockedForm exactly where it's supposed to be depending on its configured settings.
		/// </summary>
		public void UpdateLocation()
		{
			// This checks the drag-controlled flag, unlike IsDockPossible, which only checks that
			// a parent exists.
			if (!isDockPossible) return;

			var pos = CalculateDockLocation();
			dockedForm.Location = pos;
			
			if (fillToRight)
			{
				var currScreen = Screen.FromControl(parentForm);
				// Stretches the form from the dock point to the right and bottom edges of the
				// working area of the screen that holds the parent.
				dockedForm.Size = new Size(currScreen.WorkingArea.Right - pos.X, currScreen.WorkingArea.Bottom - pos.Y);
			}
		}

		public void UpdateMaxSize(Size size)
        {
			if (size.Width == this.maxWidth && size.Height == this.maxHeight)
				return;

			maxWidth = size.Width;
			maxHeight = size.Height;

			// The handler ignores its arguments, so null is passed to reapply UpdateSize with the
			// new limits.
			DockedForm_ResizeEnd(null, null);
		}

		public void SetKeepAspectRatio(bool keepAspect)
        {
			this.keepAspect = keepAspect;
        }

		public void UpdateAspectRatio()
        {
			aspectRatio = (double)dockedForm.ClientSize.Width / (double)dockedForm.ClientSize.Height;

			DockedForm_ResizeEnd(null, null);
		}

		/// <summary>
		/// Resizes dockedwindow to fit the current monitor it's parent form is placed on in such a way that it still shows up fully.
		/// </summary>
		public void ResizeToFitScreen()
		{
			if (!IsDockPossible()) return;
			var parentScreen = Screen.FromControl(parentForm);

			var pos = CalculateDockLocation();

			// The outer width is capped at the room left between the dock point and the screen's
			// right edge, reduced by the frame width (outer minus client). It never grows beyond
			// the current width.
			int width = Math.Min((parentScreen.WorkingArea.Right - pos.X) - (dockedForm.Width - dockedForm.ClientSize.Width), dockedForm.Width);
			int height = Math.Min((parentScreen.WorkingArea.Bottom - pos.Y) - (dockedForm.Height - dockedForm.ClientSize.Height), dockedForm.Height);
			var size = new Size(width, height);
			if (dockedForm.Size != size)
			{
				dockedForm.Size = size;
				// The computed outer size is reused as the maximum client size, so the aspect
				// correction stays within the shrunken form.
				UpdateSize(width, height);
			}
		}

		public bool IsDockPossible()
		{
			return parentForm != null;
		}
	}

}
