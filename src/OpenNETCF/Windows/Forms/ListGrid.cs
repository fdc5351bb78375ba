using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using yCommon;

namespace OpenNETCF.Windows.Forms
{
	#region - DrawItemEventArgs -

    // MSDN Compatible DrawItemEventArgs class
    public class DrawItemEventArgs : System.EventArgs
    {
		private Color backColor;
		private Color foreColor;
	    private Font font;
	    private int index;
	    private Graphics graphics;
	    private Rectangle rect;
	    private DrawItemState state;

        /// <summary>
        /// The short constructor below defaults the colors to ControlText and Window.
        /// </summary>
        public DrawItemEventArgs(
			Graphics graphics, 
			Font font, 
			Rectangle rect, 
			int index, 
			DrawItemState state, 
			Color foreColor, 
			Color backColor)
        {
            this.graphics = graphics;
			this.font = font;
            this.rect = rect;
            this.index = index;
            this.state = state;
			this.foreColor = foreColor;
			this.backColor = backColor;
        }

		public DrawItemEventArgs(
			Graphics graphics, 
			Font font, 
			Rectangle rect, 
			int index, 
			DrawItemState state) 
		{
            this.graphics = graphics;
			this.font = font;
			this.rect = rect;
			this.index = index;
			this.state = state;
			this.foreColor = System.Drawing.SystemColors.ControlText;
			this.backColor = System.Drawing.SystemColors.Window;
		}

		/// <summary>
		/// Gets the rectangle that represents the dimensions
		/// of the list box item that is being painted.
		/// </summary>
		public Rectangle Bounds 
		{
			get { return rect; }
		}

		/// <summary>
		/// Draws the background of the drawing surface for the list box item
		/// using the BackColor of the list box item.
		/// </summary>
        public virtual void DrawBackground()
        {
            // DrawItemState is compared by equality, so a state combining Selected with another
            // flag is drawn with backColor.
            if (this.state == DrawItemState.Selected) 
            {
                SolidBrush brush = new SolidBrush(SystemColors.Highlight);
                // Fills from one pixel right and one down, height one less: rect (0,0,100,20)
                // fills (1,1,100,19), leaving the top row and left column unpainted.
                Rectangle temp = new Rectangle(this.rect.X + 1, this.rect.Y, this.rect.Width, this.rect.Height - 1);
                temp.Y += 1;
                this.graphics.FillRectangle(brush, temp);
                brush.Dispose();
            } 
            else 
            {
                SolidBrush brush = new SolidBrush(this.backColor);
                Rectangle temp = new Rectangle(this.rect.X + 1, this.rect.Y, this.rect.Width, this.rect.Height - 1);
                temp.Y += 1;
                this.graphics.FillRectangle(brush, temp);
                brush.Dispose();
            }
        }

		/// <summary>
		/// Draws the background of the drawing surface for the list box item
		/// using the specified color.
		/// </summary>
		/// <param name="color">The color of the background.</param>
		public virtual void DrawBackground(Color color) 
		{
			SolidBrush brush = new SolidBrush(color);
			Rectangle temp = new Rectangle(this.rect.X + 1, this.rect.Y, this.rect.Width, this.rect.Height - 1);
			temp.Y += 1;
			this.graphics.FillRectangle(brush, temp);
			brush.Dispose();
		}

		/// <summary>
		/// Draws the Focus Rectangle around the list box item based on the boundaries specified by the rect parameter.
		/// </summary>
		public virtual void DrawFocusRectangle()
		{
			// Width -1 and Inflate(-1,0) turn (0,0,100,20) into (1,0,97,20); DrawRectangle then
			// spans x 1 to 98.
			Rectangle temp = this.rect;
			temp.Width -= 1;
			temp.Inflate(-1, 0);
			this.graphics.DrawRectangle(new Pen(SystemColors.Highlight),
				temp);

		}

		/// <summary>
		/// Gets the state of the item that is being painted.
		/// </summary>
		public DrawItemState State
		{
			get { return state; }
		}

		/// <summary>
		/// Gets the graphics surface of the item being painted.
		/// </summary>
		public Graphics Graphics
		{
			get { return graphics; }
		}

		/// <summary>
		/// Gets the position in the list item collection of the item that is to be painted.
		/// </summary>
		public int Index
		{
			get { return index; }
		}
	
		/// <summary>
		/// Gets the font assigned to the item being painted.
		/// </summary>
		public Font Font
		{
			get { return font; }
		}

		/// <summary>
		/// Gets the background color of the item being painted.
		/// </summary>
		public Color BackColor 
		{
			get { return backColor; }
		}

		/// <summary>
		/// Gets the foreground color of the item being painted.
		/// </summary>
		public Color ForeColor
		{
			get { return foreColor; }
		}
    }
	#endregion - DrawItemEventArgs -

	#region - RowItem -
	
	/// <summary>
	/// Summary description for RowItem.
	/// </summary>
	public class RowItem : System.ComponentModel.Component
	{
		private Font font;
		private Color foreColor;
		private Color backColor;
		public Object obj;
		internal System.Windows.Forms.ImageList imageList = null;
		private ListGrid parent = null;
		private bool useItemBackColor=false;
		private CellItemCollection cellItems = null;

		/// <summary>
		/// backColor stays Color.Empty and useItemBackColor false until BackColor is set.
		/// </summary>
		public RowItem()
		{
			font = new Font("Tahoma", 9, FontStyle.Regular);
			foreColor= Color.Black;
			// parent is still null here, since the row is attached to a grid only when added.
			cellItems = new CellItemCollection(parent);
		}

		public CellItemCollection CellItems
		{
			get
			{
				return cellItems;
			}
		}

		/// <summary>
		/// Gets or sets the font that is used to display the text in this list item
		/// </summary>
		public Font Font
		{
			get{ return font; }
			set
			{
				font = value;
				// Repaints only once the row belongs to a grid.
				if(parent != null)
				{
					parent.Invalidate();
				} 
			}
		}

		/// <summary>
		/// Gets or sets the text color of the text in this list item
		/// </summary>
		public Color ForeColor
		{
			get{ return foreColor; }
			set
			{
				foreColor = value;
				if(parent != null)
				{
					parent.Invalidate();
				} 
			}
		}

		/// <summary>
		/// Gets or sets the background color of the list item
		/// </summary>
		public Color BackColor
		{
			get{ return backColor; }
			set
			{
				backColor = value;
				// Any assignment, even of the current color, switches the row to its own back
				// color.
				useItemBackColor = true;
				if(parent != null)
				{
					parent.Invalidate();
				} 
			}
		}
		public bool UseItemBackColor
		{
			get
			{
				return useItemBackColor;
			}
		}

		internal ListGrid Parent
		{
			get
			{
				return parent;
			}
			set
			{
				parent = value;
			}
		}
		public System.Windows.Forms.ImageList ImageList
		{
			get
			{
				return imageList;
			}
		}
	}
	#endregion - RowItem -

	#region - RowItemCollection -
	/// <summary>
	/// Summary description for RowItemCollection.
	/// </summary>
	public class RowItemCollection :  System.Collections.CollectionBase
	{
		private ListGrid parent = null;
		public RowItemCollection(ListGrid parent)
		{
			this.parent = parent;
		}

		public RowItem Add(RowItem value)
		{
			// Set the item default font/color properties to match the listboxes
			if(value.Font == null)
			{
				value.Font = parent.Font;
			}
			if(value.ForeColor == Color.Empty)
			{
				value.ForeColor = parent.ForeColor;
			}
			// Attaching the parent lets later Font, ForeColor and BackColor changes repaint the
			// grid.
			value.Parent = parent;
			
			List.Add(value);
			// Each add refreshes the grid.
			if(parent != null) parent.RefreshItems();
			return value;
		}

		public RowItem Add(string value)
		{
			// Set the item default font/color properties to match the listboxes
			RowItem item = new RowItem();
			CellItem cell1 = new CellItem(value, parent);
			item.Parent = parent;
			item.Font = parent.Font;
			item.ForeColor = parent.ForeColor;
			if(!List.Contains(item))
			{
				List.Add(item);
			}

			parent.RefreshItems();
			return item;
		}

		public void Remove(RowItem value)
		{
			List.Remove(value);
			parent.RefreshItems();
		}

		public void Insert(int index, RowItem value)
		{
			List.Insert(index, value);
			parent.RefreshItems();
		}

		public bool Contains(RowItem value)
		{
			return List.Contains(value);
		}

		public RowItem this[int index]
		{
			get 
			{ 
				// Out-of-range indices return null instead of throwing; the setter has no such
				// check.
				if (index+1 > List.Count || index < 0) return null;

				RowItem rItem = (RowItem) this.List[index];

				return rItem; 
			}
			set 
			{
				List[index] = value;
			}
		}

		public int IndexOf(RowItem value)
		{
			return List.IndexOf(value);
		}
	}
	#endregion - RowItemCollection -
}
