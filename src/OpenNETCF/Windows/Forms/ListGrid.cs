using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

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
			Pen pen = new Pen(SystemColors.Highlight);
			this.graphics.DrawRectangle(pen,
				temp);
			pen.Dispose();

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
			item.CellItems.Add(value);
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

				return (RowItem) this.List[index];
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

	#region - CellItem -
	/// <summary>
	/// One cell of a row: its text, image and how both are placed.
	/// </summary>
	public class CellItem
	{
		public HorizontalAlignment imageAlign = HorizontalAlignment.Left;
		public HorizontalAlignment textAlign = HorizontalAlignment.Left;
		internal Font font = null;
		internal Color foreColor = Color.Empty;
		private string text;
		private int imageIndex = -1;
		private ListGrid parent = null;

		public CellItem(string text, ListGrid parent)
		{
			this.text = text;
			this.parent = parent;
		}

		public string Text
		{
			get{ return text; }
		}

		/// <summary>
		/// Index in the grid's ImageList; -1 shows no image.
		/// </summary>
		public int ImageIndex
		{
			get{ return imageIndex; }
			set
			{
				imageIndex = value;
				if(parent != null)
				{
					parent.Invalidate();
				}
			}
		}
	}
	#endregion - CellItem -

	#region - CellItemCollection -
	public class CellItemCollection : System.Collections.CollectionBase
	{
		private ListGrid parent = null;
		public CellItemCollection(ListGrid parent)
		{
			this.parent = parent;
		}

		public CellItem Add(string text)
		{
			CellItem cell = new CellItem(text, parent);
			List.Add(cell);
			return cell;
		}

		/// <summary>
		/// The font and color are the cell's own and override the row's.
		/// </summary>
		public CellItem Add(string text, Font font, Color foreColor)
		{
			CellItem cell = Add(text);
			cell.font = font;
			cell.foreColor = foreColor;
			return cell;
		}

		public CellItem this[int index]
		{
			get{ return (CellItem) List[index]; }
		}
	}
	#endregion - CellItemCollection -

	#region - ColumnItemCollection -
	public class ColumnItem
	{
		public string Text;
		public int Width;
	}

	public class ColumnItemCollection : System.Collections.CollectionBase
	{
		private ListGrid parent = null;
		private bool showHeader = false;
		public ColumnItemCollection(ListGrid parent)
		{
			this.parent = parent;
		}

		public ColumnItem Add(string text, int width)
		{
			ColumnItem column = new ColumnItem();
			column.Text = text;
			column.Width = width;
			List.Add(column);
			parent.RefreshItems();
			return column;
		}

		public ColumnItem this[int index]
		{
			get{ return (ColumnItem) List[index]; }
		}

		/// <summary>
		/// Shows the column texts in a header above the rows.
		/// </summary>
		public bool ShowHeader
		{
			get{ return showHeader; }
			set
			{
				showHeader = value;
				parent.RefreshItems();
			}
		}
	}
	#endregion - ColumnItemCollection -

	#region - ListGrid -
	/// <summary>
	/// Draws RowItems from TopIndex on, one line a row and one cell a column, with a vertical
	/// scroll bar when the rows don't fit.
	/// </summary>
	public class ListGrid : System.Windows.Forms.Control
	{
		private const int ITEM_HEIGHT = 20;
		private RowItemCollection rowItems = null;
		private ColumnItemCollection columnItems = null;
		private System.Windows.Forms.ImageList imageList = null;
		private System.Windows.Forms.VScrollBar vScroll = null;
		private Color evenItemColor;
		private Color lineColor = SystemColors.ControlDark;
		private bool showLines = false;
		private bool updating = false;
		private int selectedIndex = -1;
		private int selectedColumn = -1;
		private int topIndex = 0;

		public ListGrid()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.DoubleBuffer, true);
			BackColor = SystemColors.Window;
			evenItemColor = BackColor;
			rowItems = new RowItemCollection(this);
			columnItems = new ColumnItemCollection(this);
			vScroll = new System.Windows.Forms.VScrollBar();
			vScroll.Dock = DockStyle.Right;
			vScroll.Visible = false;
			vScroll.ValueChanged += new EventHandler(vScroll_ValueChanged);
			Controls.Add(vScroll);
		}

		public RowItemCollection RowItems
		{
			get{ return rowItems; }
		}

		public ColumnItemCollection ColumnItems
		{
			get{ return columnItems; }
		}

		public System.Windows.Forms.ImageList ImageList
		{
			get{ return imageList; }
			set{ imageList = value; Invalidate(); }
		}

		/// <summary>
		/// Back color of every second row that has no BackColor of its own.
		/// </summary>
		public Color EvenItemColor
		{
			get{ return evenItemColor; }
			set{ evenItemColor = value; Invalidate(); }
		}

		public Color LineColor
		{
			get{ return lineColor; }
			set{ lineColor = value; Invalidate(); }
		}

		public bool ShowLines
		{
			get{ return showLines; }
			set{ showLines = value; Invalidate(); }
		}

		/// <summary>
		/// The row last clicked; -1 when the click hit no row.
		/// </summary>
		public int SelectedIndex
		{
			get{ return selectedIndex; }
		}

		/// <summary>
		/// The column last clicked; -1 when the click hit no column.
		/// </summary>
		public int SelectedColumn
		{
			get{ return selectedColumn; }
		}

		/// <summary>
		/// The row drawn first, below the header.
		/// </summary>
		public int TopIndex
		{
			get{ return topIndex; }
			set{ topIndex = value; RefreshItems(); }
		}

		public void AddItem(RowItem row)
		{
			rowItems.Add(row);
		}

		public void BeginUpdate()
		{
			updating = true;
		}

		public void EndUpdate()
		{
			updating = false;
			RefreshItems();
		}

		/// <summary>
		/// Keeps TopIndex and SelectedIndex inside the rows, and, out of BeginUpdate, sets the
		/// scroll bar and repaints.
		/// </summary>
		public void RefreshItems()
		{
			topIndex = Math.Max(0, Math.Min(topIndex, rowItems.Count - 1));
			if(selectedIndex >= rowItems.Count)
				selectedIndex = -1;
			if(updating)
				return;
			int visibleRows = Math.Max(1, (ClientSize.Height - HeaderHeight) / ITEM_HEIGHT);
			// The range lets any row, the last one too, be scrolled to the top.
			vScroll.Maximum = Math.Max(0, rowItems.Count + visibleRows - 2);
			vScroll.LargeChange = visibleRows;
			vScroll.Value = topIndex;
			vScroll.Visible = topIndex > 0 || rowItems.Count > visibleRows;
			Invalidate();
		}

		private int HeaderHeight
		{
			get{ return columnItems.ShowHeader ? ITEM_HEIGHT : 0; }
		}

		private void vScroll_ValueChanged(object sender, EventArgs e)
		{
			topIndex = vScroll.Value;
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RefreshItems();
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			int index = topIndex + (e.Y - HeaderHeight) / ITEM_HEIGHT;
			selectedIndex = (e.Y >= HeaderHeight && index < rowItems.Count) ? index : -1;
			selectedColumn = -1;
			for(int i = 0, x = 0; i < columnItems.Count; x += columnItems[i++].Width)
			{
				if(e.X >= x && e.X < x + columnItems[i].Width)
					selectedColumn = i;
			}
			Invalidate();
			base.OnMouseDown(e);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics g = e.Graphics;
			int width = ClientSize.Width - (vScroll.Visible ? vScroll.Width : 0);
			int y = 0;
			if(columnItems.ShowHeader)
			{
				for(int i = 0, x = 0; i < columnItems.Count; x += columnItems[i++].Width)
				{
					Rectangle rect = new Rectangle(x, 0, columnItems[i].Width, ITEM_HEIGHT);
					ControlPaint.DrawButton(g, rect, ButtonState.Normal);
					DrawText(g, columnItems[i].Text, Font, ForeColor, rect, HorizontalAlignment.Center);
				}
				y = ITEM_HEIGHT;
			}
			Pen pen = new Pen(lineColor);
			for(int i = topIndex; i < rowItems.Count && y < ClientSize.Height; i++, y += ITEM_HEIGHT)
			{
				RowItem row = rowItems[i];
				Color backColor = row.UseItemBackColor ? row.BackColor : (i % 2 == 1 ? evenItemColor : BackColor);
				DrawItemEventArgs args = new DrawItemEventArgs(g, row.Font, new Rectangle(0, y, width, ITEM_HEIGHT), i,
					i == selectedIndex ? DrawItemState.Selected : DrawItemState.None, row.ForeColor, backColor);
				args.DrawBackground();
				if(args.State == DrawItemState.Selected)
					args.DrawFocusRectangle();
				for(int c = 0, x = 0; c < row.CellItems.Count && c < columnItems.Count; x += columnItems[c++].Width)
				{
					CellItem cell = row.CellItems[c];
					Rectangle rect = new Rectangle(x, y, columnItems[c].Width, ITEM_HEIGHT);
					if(imageList != null && cell.ImageIndex >= 0 && cell.ImageIndex < imageList.Images.Count)
					{
						Size size = imageList.ImageSize;
						int left = rect.X + 2;
						if(cell.imageAlign == HorizontalAlignment.Center)
							left = rect.X + (rect.Width - size.Width) / 2;
						else if(cell.imageAlign == HorizontalAlignment.Right)
							left = rect.Right - size.Width - 2;
						else
						{
							rect.X += size.Width + 2;
							rect.Width -= size.Width + 2;
						}
						imageList.Draw(g, left, y + (ITEM_HEIGHT - size.Height) / 2, cell.ImageIndex);
					}
					Color foreColor = cell.foreColor != Color.Empty ? cell.foreColor : row.ForeColor;
					if(args.State == DrawItemState.Selected)
						foreColor = SystemColors.HighlightText;
					DrawText(g, cell.Text, cell.font != null ? cell.font : row.Font, foreColor, rect, cell.textAlign);
				}
				if(showLines)
					g.DrawLine(pen, 0, y + ITEM_HEIGHT - 1, width, y + ITEM_HEIGHT - 1);
			}
			if(showLines)
			{
				for(int i = 0, x = 0; i < columnItems.Count - 1; i++)
				{
					x += columnItems[i].Width;
					g.DrawLine(pen, x, HeaderHeight, x, y);
				}
			}
			pen.Dispose();
		}

		private static void DrawText(Graphics g, string text, Font font, Color color, Rectangle rect, HorizontalAlignment align)
		{
			StringFormat format = new StringFormat(StringFormatFlags.NoWrap);
			format.LineAlignment = StringAlignment.Center;
			if(align == HorizontalAlignment.Right)
				format.Alignment = StringAlignment.Far;
			else if(align == HorizontalAlignment.Center)
				format.Alignment = StringAlignment.Center;
			SolidBrush brush = new SolidBrush(color);
			g.DrawString(text, font, brush, rect, format);
			brush.Dispose();
			format.Dispose();
		}
	}
	#endregion - ListGrid -
}
