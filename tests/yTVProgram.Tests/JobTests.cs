/*
 * Drives MainFrm through its private fields and handlers by using the reflection helpers in
 * Schedule. Most tests zip a schedule with Tv1, point m_strFileName at it and call OpenFile or
 * OpenDoc. They then read the objects behind the grid rows, the day entries under miTVPro, or the
 * settings file next to the assembly. One test serves two files from a local HttpListener to
 * DownloadForm, and the last checks yXMLAppSettings on its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Xunit;
using static yTVProgram.Tests.Schedule;

namespace yTVProgram.Tests
{
	/// <summary>
	/// One test a job of the main window, through MainFrm's own handlers.
	/// </summary>
	public class JobTests
	{
		static readonly DateTime Today = DateTime.Today;

		// Channels "Первый" and "Второй" on yesterday, today and tomorrow, a programme at 10:00 with a
		// comment and a film at 20:00 on each.
		static string Week()
		{
			// Each day yields two channels with two programmes each, so showing one day puts six
			// rows in the grid.
			string xml = "";
			for(int i = -1; i <= 1; i++)
			{
				DateTime day = Today.AddDays(i);
				xml += Day(day, Chanel("Первый", Prog(day.AddHours(10), "Описание"), Prog(day.AddHours(20), null, "хф")),
					Chanel("Второй", Prog(day.AddHours(10)), Prog(day.AddHours(20))));
			}
			return Xml(xml);
		}

		static MainFrm Open(string xml)
		{
			// Deleting the settings file first means the new MainFrm finds no file name stored by
			// an earlier test.
			File.Delete(SettingsFile);
			MainFrm frm = new MainFrm();
			Set(frm, "m_strFileName", Tv1(xml));
			Assert.True((bool) Call(frm, "OpenFile"));
			return frm;
		}

		static ArrayList Objects(MainFrm frm)
		{
			// Collects the object behind each grid row in display order, with each channel header
			// followed by its programmes.
			ArrayList objects = new ArrayList();
			foreach(RowItem row in Get<ListGrid>(frm, "LstGrid").RowItems)
				objects.Add(row.obj);
			return objects;
		}

		/// <summary>
		/// Gives null when no entry under miTVPro has exactly that text.
		/// </summary>
		static MenuItem MenuEntry(MainFrm frm, string text)
		{
			foreach(MenuItem item in Get<MenuItem>(frm, "miTVPro").MenuItems)
				if(item.Text == text)
					return item;
			return null;
		}

		[Fact]
		public void StartOpensTheStoredFileWithoutAsking()
		{
			// The name is stored before MainFrm is created, so the constructor should read it. The
			// settings file is then deleted, so the final check proves OpenDoc writes the name
			// back.
			string name = Tv1(Week());
			yCommon.yXMLAppSettings settings = new yCommon.yXMLAppSettings(SettingsFile);
			settings.SetNamedValue("common", "tv_file", name);
			settings.Save();
			MainFrm frm = new MainFrm();
			Assert.Equal(name, Get<string>(frm, "m_strFileName"));
			File.Delete(SettingsFile);

			Assert.True((bool) Call(frm, "OpenDoc"));
			Assert.Equal(3, Get<TVProgramDoc>(frm, "programDoc").alstDays.Count);
			Assert.Equal(name, new yCommon.yXMLAppSettings(SettingsFile).GetNamedValue("common", "tv_file", false));
		}

		[Fact]
		public void OpenFileFillsGridAndDayMenu()
		{
			MainFrm frm = Open(Week());
			DateTime selected = Get<DateTime>(frm, "m_dselDate");
			ArrayList objects = Objects(frm);
			// Six rows: "Первый" at 0 with its 10:00 and 20:00 programmes, then "Второй" at 3. Row
			// 2 is the film marked "хф", whose cell in column 1 shows image 2.
			Assert.Equal(6, objects.Count);
			Assert.Equal("Первый", ((TVChanel) objects[0]).Name);
			Assert.Equal("Второй", ((TVChanel) objects[3]).Name);
			TVProgramma film = (TVProgramma) objects[2];
			Assert.Equal(selected.AddHours(20), film.RealTime);
			Assert.Equal(2, Get<ListGrid>(frm, "LstGrid").RowItems[2].CellItems[1].ImageIndex);

			Menu.MenuItemCollection menu = Get<MenuItem>(frm, "miTVPro").MenuItems;
			// Three day entries, then a separator and the two filter entries.
			Assert.Equal(6, menu.Count);
			Assert.Equal(new string[] {"-", "В ближайшее время", "Далее сегодня"}, new string[] {menu[3].Text, menu[4].Text, menu[5].Text});
			Assert.True(MenuEntry(frm, selected.ToLongDateString()).Checked);

			TVProgramDoc doc = Get<TVProgramDoc>(frm, "programDoc");
			string stored = new yCommon.yXMLAppSettings(SettingsFile).GetNamedValue("common", "tv_file", false);
			// A file that does not exist makes OpenFile return false and leaves both the loaded
			// document and the stored name as they were.
			Set(frm, "m_strFileName", Path.Combine(NewFolder(), "missing.tv1"));
			Assert.False((bool) Call(frm, "OpenFile"));
			Assert.Same(doc, Get<TVProgramDoc>(frm, "programDoc"));
			Assert.Equal(stored, new yCommon.yXMLAppSettings(SettingsFile).GetNamedValue("common", "tv_file", false));
		}

		[Fact]
		public void DayMenuShowsThatDay()
		{
			MainFrm frm = Open(Week());
			MenuItem tomorrow = MenuEntry(frm, Today.AddDays(1).ToLongDateString());
			// Clicking tomorrow's entry moves the check mark from today to it, and the grid then
			// holds only programmes dated tomorrow.
			Call(frm, "menuDay_Click", tomorrow, EventArgs.Empty);
			Assert.True(tomorrow.Checked);
			Assert.False(MenuEntry(frm, Today.ToLongDateString()).Checked);
			foreach(object obj in Objects(frm))
				if(obj is TVProgramma)
					Assert.Equal(Today.AddDays(1), ((TVProgramma) obj).RealTime.Date);
		}

		[Fact]
		public void NowShowsProgrammesNearNow()
		{
			DateTime now = DateTime.Now;
			// Of the programmes at -3h, -30min, +30min and +3h, only the two nearest now remain,
			// so with the channel header the grid has three rows. The one that started 30 minutes
			// ago is on air and is drawn pink.
			MainFrm frm = Open(Around(now.AddHours(-3), now.AddMinutes(-30), now.AddMinutes(30), now.AddHours(3)));
			Call(frm, "menuDay_Click", MenuEntry(frm, "В ближайшее время"), EventArgs.Empty);
			ArrayList objects = Objects(frm);
			Assert.Equal(3, objects.Count);
			Assert.True(((TVProgramma) objects[1]).IsShowNow);
			Assert.Equal(Color.Pink, Get<ListGrid>(frm, "LstGrid").RowItems[1].BackColor);
			Assert.False(((TVProgramma) objects[2]).IsShowNow);
			Assert.True(MenuEntry(frm, "В ближайшее время").Checked);
		}

		[Fact]
		public void TodayAfterShowsTheRestOfToday()
		{
			DateTime now = DateTime.Now;
			DateTime late = Today.AddMinutes(23 * 60 + 59);
			// A programme at 23:59 today must be kept and tomorrow's noon programme left out, with
			// three programmes shown in all.
			MainFrm frm = Open(Around(now.AddHours(-3), now.AddMinutes(-30), now.AddMinutes(30), late, Today.AddDays(1).AddHours(12)));
			Call(frm, "menuDay_Click", MenuEntry(frm, "Далее сегодня"), EventArgs.Empty);
			List<DateTime> times = new List<DateTime>();
			foreach(object obj in Objects(frm))
				if(obj is TVProgramma)
					times.Add(((TVProgramma) obj).RealTime);
			Assert.Equal(3, times.Count);
			Assert.Contains(late, times);
			Assert.DoesNotContain(Today.AddDays(1).AddHours(12), times);
		}

		[Fact]
		public void ChanelIconJumpsToTheNextChanel()
		{
			MainFrm frm = Open(Week());
			ListGrid grid = Get<ListGrid>(frm, "LstGrid");
			// Row 0 and row 3 are the channels; the header is one row high and selects no row.
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
			Call(grid, "OnClick", EventArgs.Empty);
			Assert.Equal(0, grid.TopIndex);
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
			Call(grid, "OnClick", EventArgs.Empty);
			Assert.Equal(3, grid.TopIndex);
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 30, 0));
			Call(grid, "OnClick", EventArgs.Empty);
			Assert.Equal(0, grid.TopIndex);
		}

		[Fact]
		public void DownloadSavesEachFile()
		{
			int port;
			// Binding to port 0 lets the system choose a free port, which the HttpListener then
			// takes once the probe is stopped.
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			HttpListener server = new HttpListener();
			server.Prefixes.Add("http://127.0.0.1:" + port + "/");
			server.Start();
			Thread serve = new Thread(delegate()
			{
				// Answers exactly two requests, each with its own URL path as the body, so a
				// file's contents show which address produced it.
				for(int i = 0; i < 2; i++)
				{
					HttpListenerContext context = server.GetContext();
					byte[] data = Encoding.ASCII.GetBytes(context.Request.Url.AbsolutePath);
					context.Response.OutputStream.Write(data, 0, data.Length);
					context.Response.Close();
				}
			});
			serve.Start();

			string folder = NewFolder();
			DownloadForm form = new DownloadForm();
			form.StoragePath = folder;
			Get<TextBox>(form, "txtUrls").Text = "http://127.0.0.1:" + port + "/a.tv1\r\nhttp://127.0.0.1:" + port + "/b.tv1";
			Call(form, "btnDownload_Click", null, EventArgs.Empty);
			// The timeout keeps the test from hanging if a request never arrives.
			serve.Join(10000);
			server.Stop();

			Assert.Equal(new object[] {Path.Combine(folder, "a.tv1"), Path.Combine(folder, "b.tv1")}, form.ListDownloadedFiles.ToArray());
			Assert.Equal("/b.tv1", File.ReadAllText(Path.Combine(folder, "b.tv1")));
			Assert.Equal(DialogResult.OK, form.DialogResult);
		}

		[Fact]
		public void SettingsAreKeptInTheirFile()
		{
			string name = Path.Combine(NewFolder(), "s.xml");
			yCommon.yXMLAppSettings settings = new yCommon.yXMLAppSettings(name);
			settings.SetNamedValue("common", "storage_path", "/tmp/tv");
			settings.Save();
			Assert.Equal("/tmp/tv", new yCommon.yXMLAppSettings(name).GetNamedValue("common", "storage_path", false));

			// A settings file that is not XML gives an empty string instead of throwing.
			File.WriteAllText(name, "not xml");
			Assert.Equal("", new yCommon.yXMLAppSettings(name).GetNamedValue("common", "storage_path", false));
		}
	}
}
