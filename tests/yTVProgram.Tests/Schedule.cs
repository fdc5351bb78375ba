/*
 * Builds test data in the .tv1 schedule format and reaches MainFrm's non-public members. Prog,
 * Chanel, Day and Xml nest into one XML string. Tv1 zips that string as windows-1251 into a fresh
 * folder, while Load writes it unzipped and parses it into a TVProgramDoc. Get, Set and Call use
 * reflection on non-public instance fields and methods. The assembly attribute stops xunit from
 * running tests in parallel, since they share the settings file next to the assembly and the
 * static MainFrm.date_formater.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using yTVProgram;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace yTVProgram.Tests
{
	/// <summary>
	/// Writes schedule documents in the .tv1 format and reaches MainFrm's private members.
	/// </summary>
	static class Schedule
	{
		/// <summary>
		/// The static constructor runs before any Schedule member is first used, so each test that
		/// builds data or calls handlers through these helpers gets the formatter.
		/// </summary>
		static Schedule()
		{
			// As in MainFrm.Main
			MainFrm.date_formater = new CultureInfo("ru-RU", true);
			MainFrm.date_formater.DateTimeFormat.ShortDatePattern = TVSettings.DATE_FORMAT;
			MainFrm.date_formater.DateTimeFormat.DateSeparator = ".";
		}

		public static string Prog(DateTime time, string comment = null, string types = null)
		{
			// Formats are invariant, so 09:00 always gives a start of "09:00" and a name ending in
			// " 09:00". Comment and types elements appear only when a value is passed.
			return "<program><name>" + time.ToString("dd.MM HH:mm", CultureInfo.InvariantCulture) + "</name><start>"
				+ time.ToString("HH:mm", CultureInfo.InvariantCulture) + "</start>"
				+ (comment == null ? "" : "<comment>" + comment + "</comment>")
				+ (types == null ? "" : "<types>" + types + "</types>")
				+ "<real_time>" + time.ToString("dd.MM.yyyy HH:mm", CultureInfo.InvariantCulture) + "</real_time></program>";
		}

		public static string Chanel(string name, params string[] programs)
		{
			// Programmes are concatenated in argument order, and none gives an empty channel
			// element.
			return "<chanel name=\"" + name + "\">" + string.Concat(programs) + "</chanel>";
		}

		public static string Day(DateTime day, params string[] chanels)
		{
			return "<day name=\"" + day.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture) + "\">" + string.Concat(chanels) + "</day>";
		}

		public static string Xml(params string[] days)
		{
			return "<?xml version=\"1.0\" encoding=\"windows-1251\"?><tv>" + string.Concat(days) + "</tv>";
		}

		/// <summary>
		/// Yesterday, today and tomorrow with channel "Первый", each programme under the day of its date.
		/// </summary>
		public static string Around(params DateTime[] times)
		{
			// A time outside yesterday, today or tomorrow is dropped. A day without matches still
			// gets an empty "Первый" channel, so the document always has three days.
			string xml = "";
			for(int i = -1; i <= 1; i++)
			{
				string programs = "";
				foreach(DateTime time in times)
					if(time.Date == DateTime.Today.AddDays(i))
						programs += Prog(time);
				xml += Day(DateTime.Today.AddDays(i), Chanel("Первый", programs));
			}
			return Xml(xml);
		}

		public static string NewFolder()
		{
			// A random name under the temp folder gives each call a folder of its own.
			string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
			Directory.CreateDirectory(folder);
			return folder;
		}

		/// <summary>
		/// A zip holding the document as one windows-1251 XML file.
		/// </summary>
		public static string Tv1(string xml)
		{
			string name = Path.Combine(NewFolder(), "week.tv1");
			using(ZipOutputStream zip = new ZipOutputStream(File.Create(name)))
			{
				zip.PutNextEntry(new ZipEntry("week.xml"));
				// The bytes use code page 1251, the encoding the XML declaration names.
				byte[] data = Encoding.GetEncoding(1251).GetBytes(xml);
				zip.Write(data, 0, data.Length);
			}
			return name;
		}

		public static TVProgramDoc Load(string xml)
		{
			TVProgramDoc doc = new TVProgramDoc();
			// Unlike Tv1, the document is written as plain XML, not zipped.
			doc.FileName = Path.Combine(NewFolder(), "week.xml");
			File.WriteAllBytes(doc.FileName, Encoding.GetEncoding(1251).GetBytes(xml));
			doc.Load();
			return doc;
		}

		public static string SettingsFile
		{
			// The settings file is the assembly's local path with ".xml" appended.
			get{ return new Uri(typeof(MainFrm).Assembly.CodeBase).LocalPath + ".xml"; }
		}

		public static T Get<T>(object target, string field)
		{
			// An unknown field name makes GetField return null, so the call throws
			// NullReferenceException.
			return (T) target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		public static void Set(object target, string field, object value)
		{
			target.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
		}

		public static object Call(object target, string method, params object[] args)
		{
			// An exception thrown by the invoked method reaches the caller wrapped in
			// TargetInvocationException.
			return target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
		}
	}
}
