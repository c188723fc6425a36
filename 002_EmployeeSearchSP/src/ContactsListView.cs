using System.IO;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;

namespace EmployeeSearchSP
{
	/// <summary>
	/// A list of contacts, implemented by doing custom onwer drawing, derived 
	/// from our OwnerDrawnList class.
	/// </summary>
	public class ContactsListView : OwnerDrawnList
	{
		const int Column1Left = 5;
		const int Column2Left = 25;

		/// <summary>
		/// Initializes the control
		/// </summary>
		public ContactsListView()
		{
			//Graphics is needed to calculate the height of each row, which depends on 
			//the font we will use. A bitmap's Graphics, since CreateGraphics would create the handle
			//and resize the list while ItemHeight is still unset.
			Bitmap b = new Bitmap(1, 1);
			Graphics g = Graphics.FromImage(b);
			Font f = new Font(this.Font.Name, 10, FontStyle.Bold);
			// The row height is the font height plus 10% padding. For example, a measured 16 px
			// gives 17 px per row, so ItemHeight is 34.
			int itemHeight = (int)(g.MeasureString("A", f).Height*1.1);
			
			//Our ItemHeight will be 2 times itemHeight because we need two rows per item.
			this.ItemHeight = itemHeight*2;
			g.Dispose();
			b.Dispose();
			f.Dispose();
		}

		/// <summary>
		/// Empty implementation of OnPaintBackground to eliminate flicker (and it also conserves CPU cycles).
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Override the OnPaint event to draw our data.
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			Font theFont;
			// CachedBitmap is created only in OnResize, so painting before the first resize has no
			// bitmap to draw into.
			Graphics graphics = Graphics.FromImage(CachedBitmap);
		
			//Create an offscreen bitmap to use double buffering
			
			//Paint the background according to BackColor
			SolidBrush backBrush = new SolidBrush(this.BackColor);
			graphics.FillRectangle(backBrush, ClientRectangle);
			backBrush.Dispose();
		
			int top  = 0;
			Color c;

			//Paint MaxItemCount rows OF visible data

			for(int i = VScrollBar.Value; i < VScrollBar.Value+this.MaxItemCount; i++)
			{	
				if (i == SelectedIndex)
				{
					//It is important to filll the whole row. 
					SolidBrush highlightBrush = new SolidBrush(SystemColors.Highlight);
					graphics.FillRectangle(
						highlightBrush, 
						0, 
						top, 
						this.ClientSize.Width -(VScrollBar.Visible?VScrollBar.Width:0),	//Don't overlap the vertical scrollbar
						this.ItemHeight);
					highlightBrush.Dispose();
					c = GetTextColor(SystemColors.Highlight);
				}
				else
					c = this.ForeColor;

				Pen separatorPen = new Pen(Color.DarkGray);
				graphics.DrawLine(
					separatorPen, 
					1, 
					top+this.ItemHeight, 
					this.ClientSize.Width -(VScrollBar.Visible?VScrollBar.Width:2),	//Don't overlap the vertical scrollbar
					top+this.ItemHeight);
				//If your items have to be nested (OutlookExpress or Explorer style) this is 
				//a good place to indent followings rows with currentIndent + some constant.

				//Cast the object (remember, you could add any type of object you want, this class allows you to 
				//draw whatever is in the collection)
				EmployeeSearchSP.FindEmployeeProxy.FindEmployeeResponseEmployees employee = 
					(EmployeeSearchSP.FindEmployeeProxy.FindEmployeeResponseEmployees)Items[i];

				//Start drawing the 2 rows.
				theFont = new Font(Font.Name, 10, FontStyle.Regular);
				
				string resource = "EmployeeSearchSP.Contacts.bmp";
				// This resource name must match the embedded bitmap's namespace and file name, or
				// the stream is null and the Bitmap constructor fails. It is reloaded for every
				// row.
				Stream bmpStream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resource);
				Bitmap bitmap = new Bitmap(bmpStream);
				ImageAttributes imageAttr = new ImageAttributes();
				// Pure red pixels are drawn transparent.
				imageAttr.SetColorKey(Color.Red, Color.Red);
				Rectangle imageRect = new Rectangle(Column1Left, top + 3, bitmap.Width, bitmap.Height);

				// draw the image knocking out red
				graphics.DrawImage(bitmap, imageRect, 0, 0, bitmap.Width, bitmap.Height, GraphicsUnit.Pixel, imageAttr);
				
				// draw the name (column 2)
				SolidBrush textBrush = new SolidBrush(c);
				graphics.DrawString(string.Format("{0} {1}", employee.FirstName, employee.LastName), theFont, textBrush, Column2Left, top);
				
				// draw the phone (column 2, second row)
				graphics.DrawString(employee.Phone == null ? "<no number>" : employee.Phone, theFont, textBrush, Column2Left, top + ItemHeight / 2);
				
				
				theFont.Dispose();
				textBrush.Dispose();
				separatorPen.Dispose();
				imageAttr.Dispose();
				bitmap.Dispose();
				// The bitmap reads from the stream until it is disposed, so the stream is closed after it.
				bmpStream.Close();

				top +=this.ItemHeight;
			}
		
			//Paint the cached bitmap to screen.		
			e.Graphics.DrawImage(CachedBitmap, 0, 0);

			graphics.Dispose();
		}
	}
}
