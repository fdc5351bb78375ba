namespace OpenNETCF.Windows.Forms
{
	/// <summary>
	/// Summary description for DrawItemEventHandler.
	/// </summary>
	public delegate void DrawItemEventHandler(object sender, DrawItemEventArgs e);

	/// <summary>
	/// Specifies the state of an item being drawn in an owner-drawn control.
	/// </summary>
	public enum DrawItemState
	{
		/// <summary>
		///    The item does not have any specific visual state.
		/// </summary>
		None = 0x0000,

		/// <summary>
		///    The item is selected.
		/// </summary>
		Selected = 0x0001,

		/// <summary>
		///    The item is disabled.
		/// </summary>
		Disabled = 0x0004,

		/// <summary>
		///    The item has the focus.
		/// </summary>
		Focus = 0x0010,
	}
}
