using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;

namespace EmployeeSearchSP
{
	/// <summary>
	/// A list control that exposes a set of rows (Items) for drawing. 
	/// Specializations must override the OnPaint method implementing
	/// the drawing code.
	/// This base class handles scrolling
	/// </summary>
	public class OwnerDrawnList : System.Windows.Forms.Control
	{
		//The collection of item descriptors
		ArrayList			items = null;

		//The vertical scrollbar control
		VScrollBar			vscroll;

		//Offscreen bitmap used in double buffering
		Bitmap				bmpCache = null;
		int					scrollWidth = 0;
		int					itemHeight = -1;
		int					selectedIndex = -1;

		/// <summary>
		/// Property exposing the collection of descriptors for this list.
		/// </summary>
		public ArrayList Items	{ get { return items; } }  

		/// <summary>
		/// Protected property to access the offscreen bitmap image. 
		/// </summary>
		protected Bitmap CachedBitmap { get { return bmpCache; } }  

		/// <summary>
		/// Protected property to access the vertical scrollbar control.
		/// </summary>
		protected VScrollBar VScrollBar { get { return vscroll; } }  
	
		/// <summary>
		/// Property exposing the number of rows drawn on each paint operation.
		/// Effectively it is the number of rows that fit the visible area (client
		/// rectangle) of this control.
		/// </summary>
		protected int MaxItemCount
		{
			get 
			{
				// Near the end of the list fewer than LargeChange rows remain. For example, with
				// Maximum 9, Value 8 and LargeChange 4, this returns 2 rows: indexes 8 and 9.
				if(vscroll.Value + vscroll.LargeChange > vscroll.Maximum)
					return vscroll.Maximum - vscroll.Value + 1;
				else 
					return vscroll.LargeChange;
			}
		}

		/// <summary>
		/// Virtual property exposing the item height. This value is 
		/// needed in many methods and specializations must override to 
		/// give it value. If the item height for a control never changes, 
		/// it could be a constant.
		/// </summary>
		protected virtual int ItemHeight
		{
			get { return itemHeight; }
			set { itemHeight = value; }
		}

		/// <summary>
		/// Selected index
		/// </summary>
		public int SelectedIndex
		{
			get { return selectedIndex; }
			set 
			{ 
				// This raises SelectedIndexChanged directly on every assignment, even when the
				// value is unchanged. OnSelectedIndexChanged is not used for it.
				selectedIndex = value; 
				if (SelectedIndexChanged != null)
					SelectedIndexChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Handler for the change event for the scroll bar.
		/// </summary>
		protected void ScrollValueChanged(object sender, EventArgs e)
		{
			//Just repaint and let OnPaint calculate what to paint
			Refresh();
		}

		public event EventHandler SelectedIndexChanged;

		/// <summary>
		/// Constructor. Initializes the scroll bar control.
		/// </summary>
		public OwnerDrawnList()
		{
			vscroll = new VScrollBar();
			vscroll.Visible = false;
			vscroll.SmallChange = 1;
			vscroll.ValueChanged += new EventHandler(ScrollValueChanged);
			vscroll.Parent = this;
			
			scrollWidth = vscroll.Width;

			items = new ArrayList();
		}

		public void EnsureVisible(int index)
		{
			// This scrolls just enough to bring index into view: up so it becomes the top row, or
			// down so it becomes the bottom row.
			if (this.vscroll.Value > index)
			{
				this.vscroll.Value = index;
				this.Refresh();
			}
			else
			{
				if (this.vscroll.Value + this.MaxItemCount <= index)
				{
					this.vscroll.Value = index - this.MaxItemCount + 1;
					this.Refresh();
				}
			}
		}

		protected Color GetTextColor(Color backColor)
		{
			// Color.Empty has zero RGB, so it is tested separately to return black.
			if (backColor.Equals(Color.Empty))
				return Color.Black;

			// The sum of R, G and B ranges from 0 to 765. Above 256 the color counts as light and
			// gets black text; for example gray (128,128,128) sums to 384, which gives black.
			int i = backColor.R + backColor.G + backColor.B;

			if (i > 256)
				return Color.Black;
			else
				return Color.White;
		}

		/// <summary>
		/// Provide an OnSelectedIndexChanged virtual method so that
		/// derivations can override
		/// </summary>
		protected virtual void OnSelectedIndexChanged(EventArgs e)
		{
			if (this.SelectedIndexChanged != null)
				this.SelectedIndexChanged(this, e);
		}

		// Up and Down are navigation keys for the form unless the list claims them (Mono).
		protected override bool IsInputKey(Keys keyData) { return keyData == Keys.Up || keyData == Keys.Down || base.IsInputKey(keyData); }

		/// <summary>
		/// Key handler to allow keyboard navigation
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			switch (e.KeyCode)
			{
				case Keys.Down:
					// vscroll.Maximum is items.Count-1 after OnResize, so this stops at the last
					// item. The pre-increment changes SelectedIndex before EnsureVisible reads it.
					if (this.SelectedIndex < this.vscroll.Maximum)
					{
						this.EnsureVisible(++this.SelectedIndex);
						this.Refresh();
					}
					break;
				case Keys.Up:
					if (this.SelectedIndex > this.vscroll.Minimum)
					{
						this.EnsureVisible(--this.SelectedIndex);
						this.Refresh();
					}
					break;
			}
			base.OnKeyDown (e);
		}

		/// <summary>
		/// Event handler for ReSize. Adjusts the visibility of the scroll bar and 
		/// recreates the offscreen bitmap for double buffering.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			// ItemHeight must already be positive here. The base default of -1 gives a negative
			// row count, and 0 would divide by zero.
			int visibleItems = this.ClientSize.Height/this.ItemHeight;

			vscroll.Bounds = new Rectangle(this.ClientSize.Width - scrollWidth, 0, scrollWidth, this.ClientSize.Height); 
			
			// Released once the new size's bitmap replaces it (a scrollbar change below may repaint).
			Bitmap previous = bmpCache;

			//Calculate whether the scroll bar has to be visible.
			if(items.Count > visibleItems)
			{
				vscroll.Visible = true;
				// LargeChange is the number of whole rows that fit, which MaxItemCount uses as the
				// page size.
				vscroll.LargeChange = visibleItems;
				// The bitmap excludes the scrollbar width only while the scrollbar is visible.
				bmpCache = new Bitmap(this.ClientSize.Width - scrollWidth, this.ClientSize.Height);
			}
			else
			{
				vscroll.Visible = false;
				vscroll.LargeChange = items.Count;
				bmpCache = new Bitmap(this.ClientSize.Width, this.ClientSize.Height);
			}
			if (previous != null)
				previous.Dispose();

			// With no items this is -1.
			vscroll.Maximum = items.Count-1;
		}
	}
}
