using System;
using System.Collections;

namespace yTVProgram
{
	/// <summary>
	/// Summary description for TVDay.
	/// </summary>
	public class TVDay
	{
		public ArrayList alstChanels;
		
		private DateTime m_dDate;
		public TVDay()
		{
			alstChanels = new ArrayList();
		}

		/// <summary>
		/// For Read
		/// </summary>
		public DateTime Date
		{
			get 
			{
				return m_dDate;
			}
		}

		/// <summary>
		/// For Write
		/// </summary>
		public string Name
		{
			// Parses the fixed pattern into a midnight date, e.g. "15.06.2003" gives 15 June 2003;
			// other text throws FormatException.
			set
			{
				// Конвертирование 15.06.2003 --> DateTime
				m_dDate = DateTime.ParseExact(value, TVSettings.DATE_FORMAT, null);
			}
		}

		/// <summary>
		/// Найти канал по имени
		/// </summary>
		/// <param name="aStrChanel"></param>
		/// <returns></returns>
		public TVChanel FindChanel(string aStrChanel)
		{
			// Case-sensitive comparison; returns the first match, or null when none.
			foreach(TVChanel tc in alstChanels)
			{
				if(tc.Name.CompareTo(aStrChanel) == 0)
				{
					return tc;
				}
			}
			return null;
		}
	}
}
