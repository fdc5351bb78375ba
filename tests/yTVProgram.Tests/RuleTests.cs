/*
 * Checks TVProgramDoc and ListGrid without a main window. Load writes the XML that Schedule builds
 * and parses it. The tests then compare the order of days, channels and programmes, the lists the
 * two filters return, and what a click on the grid selects. Names flattens a list into "name;"
 * pieces, using channel names and programme names, which Prog sets to "dd.MM HH:mm". One string
 * equality can then check both content and order.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Xunit;
using static yTVProgram.Tests.Schedule;

namespace yTVProgram.Tests
{
	/// <summary>
	/// The rules the jobs rest on: loading, the neighbour days, the filters and the grid's clicks.
	/// </summary>
	public class RuleTests
	{
		static readonly DateTime Today = DateTime.Today;

		static string Names(ArrayList list)
		{
			string names = "";
			foreach(object obj in list)
				names += (obj is TVChanel ? ((TVChanel) obj).Name : ((TVProgramma) obj).Name) + ";";
			return names;
		}

		[Fact]
		public void LoadKeepsFileOrderAndSkipsUnnamedDays()
		{
			// The second day has no name attribute and is skipped. Programmes keep file order,
			// 09:00 before 08:00, and the channel "А" is kept though it has no programmes.
			TVProgramDoc doc = Load(Xml(Day(Today, Chanel("Б", Prog(Today.AddHours(9), "Описание", "хф"), Prog(Today.AddHours(8))), Chanel("А")),
				"<day>" + Chanel("В") + "</day>", Day(Today.AddDays(-1))));
			Assert.Equal(new object[] {Today, Today.AddDays(-1)}, new object[] {((TVDay) doc.alstDays[0]).Date, ((TVDay) doc.alstDays[1]).Date});
			TVDay day = (TVDay) doc.alstDays[0];
			Assert.Equal("Б;А;", Names(day.alstChanels));
			TVProgramma first = (TVProgramma) ((TVChanel) day.alstChanels[0]).alstProgramms[0];
			Assert.Equal(new object[] {"09:00", "Описание", "хф", Today.AddHours(9)}, new object[] {first.StrStartTime, first.Comment, first.Types, first.RealTime});
			Assert.Equal(2, ((TVChanel) day.alstChanels[0]).alstProgramms.Count);

			// A real_time holding only a time, with no date, makes Load throw FormatException.
			Assert.Throws<FormatException>(() => Load(Xml(Day(Today, Chanel("А", "<program><real_time>9:00</real_time></program>")))));
		}

		[Fact]
		public void NeighbourDaysComeInTimeOrder()
		{
			DateTime yesterday = Today.AddDays(-1), tomorrow = Today.AddDays(1);
			string y = Day(yesterday, Chanel("А", Prog(yesterday.AddHours(23)))), t = Day(Today, Chanel("А", Prog(Today.AddHours(1)))),
				n = Day(tomorrow, Chanel("А", Prog(tomorrow.AddHours(2))));
			string names = "А;" + yesterday.ToString("dd.MM") + " 23:00;" + Today.ToString("dd.MM") + " 01:00;" + tomorrow.ToString("dd.MM") + " 02:00;";
			// The days are given as tomorrow, today, yesterday, yet come back in time order under
			// one "А" header. A missing day just drops out, and a single day still gets its
			// header.
			Assert.Equal(names, Names(Load(Xml(n, t, y)).GetNegbDayProgramms(Today)));
			Assert.Equal(names.Replace(Today.ToString("dd.MM") + " 01:00;", ""), Names(Load(Xml(y, n)).GetNegbDayProgramms(Today)));
			Assert.Equal("А;" + tomorrow.ToString("dd.MM") + " 02:00;", Names(Load(Xml(n)).GetNegbDayProgramms(Today)));
		}

		// At noon, "А" has programmes on both edges of the window and "Б" one on air since before it.
		static TVProgramDoc Noon()
		{
			return Load(Xml(Day(Today,
				Chanel("А", Prog(Today.AddMinutes(659)), Prog(Today.AddHours(11)), Prog(Today.AddMinutes(690)), Prog(Today.AddMinutes(750)), Prog(Today.AddHours(13)), Prog(Today.AddMinutes(781))),
				Chanel("Б", Prog(Today.AddHours(8)), Prog(Today.AddHours(10)), Prog(Today.AddMinutes(750)), Prog(Today.AddHours(14))))));
		}

		[Fact]
		public void RealTimeWindowKeepsItsEdgesAndTheProgrammeOnAir()
		{
			int chanels, programmes;
			// At noon "А" keeps 11:00 through 13:00 with both edges, but loses 10:59 and 13:01.
			// "Б" keeps 10:00, still on air until 12:30, and 12:30, but loses 08:00 and 14:00.
			// That gives 2 channels and 6 programmes, and rows 2 (11:30) and 6 (10:00) are the
			// ones on air.
			ArrayList list = Noon().FilteredListByRealTime(Today.AddHours(12), out chanels, out programmes);
			string day = Today.ToString("dd.MM ");
			Assert.Equal("А;" + day + "11:00;" + day + "11:30;" + day + "12:30;" + day + "13:00;Б;" + day + "10:00;" + day + "12:30;", Names(list));
			Assert.Equal(new int[] {2, 6}, new int[] {chanels, programmes});
			Assert.True(((TVProgramma) list[2]).IsShowNow);
			Assert.True(((TVProgramma) list[6]).IsShowNow);
		}

		[Fact]
		public void DayFilterComparesStartTimeWithTheTimeGiven()
		{
			int chanels;
			// The day filter at "12:00" gives the same rows as the real-time window at noon, and a
			// day absent from the document gives an empty list.
			ArrayList list = Noon().FilteredListByDay(Today, "12:00", out chanels);
			string day = Today.ToString("dd.MM ");
			Assert.Equal("А;" + day + "11:00;" + day + "11:30;" + day + "12:30;" + day + "13:00;Б;" + day + "10:00;" + day + "12:30;", Names(list));
			Assert.Empty(Load(Xml(Day(Today))).FilteredListByDay(Today.AddDays(1), "12:00", out chanels));
			// "Б" has nothing within the hour; its programme on air goes under its own header.
			list = Load(Xml(Day(Today, Chanel("А", Prog(Today.AddHours(12))), Chanel("Б", Prog(Today.AddHours(8)), Prog(Today.AddHours(15)))))).FilteredListByDay(Today, "12:00", out chanels);
			Assert.Equal("А;" + day + "12:00;Б;" + day + "08:00;", Names(list));
		}

		[Fact]
		public void ClickSelectsRowAndColumnUnderThePointer()
		{
			// The columns are 35 and 165 pixels wide, with ten empty rows scrolled so that row 4
			// is at the top.
			ListGrid grid = new ListGrid();
			grid.Size = new System.Drawing.Size(200, 100);
			grid.ColumnItems.Add("Первая", 35);
			grid.ColumnItems.Add("Вторая", 165);
			grid.ColumnItems.ShowHeader = true;
			for(int i = 0; i < 10; i++)
				grid.AddItem(new RowItem());
			int clicks = 0;
			grid.Click += delegate { clicks++; };
			grid.TopIndex = 4;

			// x 40 is past the 35-pixel first column, so the click selects column 1. y 65 is the
			// third visible row below the header, so with TopIndex 4 it selects row 6.
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 40, 65, 0));
			Call(grid, "OnClick", EventArgs.Empty);
			Assert.Equal(new int[] {6, 1, 1}, new int[] {grid.SelectedIndex, grid.SelectedColumn, clicks});

			// A click on the header clears the row selection to -1 but still picks the column and
			// raises Click.
			Call(grid, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 5, 0));
			Call(grid, "OnClick", EventArgs.Empty);
			Assert.Equal(new int[] {-1, 0, 2}, new int[] {grid.SelectedIndex, grid.SelectedColumn, clicks});

			// Indexes outside 0..9 give null rather than throwing.
			Assert.Null(grid.RowItems[10]);
			Assert.Null(grid.RowItems[-1]);
			Assert.Equal("Текст", grid.RowItems.Add("Текст").CellItems[0].Text);
		}
	}
}
