namespace yTVProgram
{
	/// <summary>
	/// Глобальные константы для TVProgram документа
	/// </summary>
	public class TVSettings
	{
		/// <summary>
		/// Формат даты localsettings
		/// </summary>
		public static string DATE_FORMAT {get{return "dd.MM.yyyy";}}
		/// <summary>
		/// Формат времени localsettings
		/// </summary>
		public static string TIME_FORMAT {get{return "HH:mm:ss";}}
		public static string DATE_TIME_FORMAT {get{return "dd.MM.yyyy HH:mm";}}

		/// <summary>
		/// Matched as a substring of a program's Types; a match shows film icon 2.
		/// </summary>
		public static string PROGTYPE_FILM {get{return "хф";}}
	}
}
