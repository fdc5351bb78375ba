/*
 * Holds one channel's name, its day and its programmes; Text puts four spaces before the name for
 * display.
 */
using System.Collections;
using System.Windows.Forms;

namespace yTVProgram
{
	/// <summary>
	/// Summary description for TVChanel.
	/// </summary>
	public class TVChanel
	{
		public string Name;
		public TVDay m_Day;
		public ArrayList alstProgramms;
		
		public TVChanel(TVDay day)
		{
			m_Day = day;
			alstProgramms = new ArrayList();
		}

		public string Text
		{
			get{ return "    " + this.Name; }
		}
	}
}
