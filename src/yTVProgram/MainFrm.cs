/*
 * Main window of a TV schedule viewer. Main builds a ru-RU culture with a dd.MM.yyyy short date,
 * creates the form and calls OpenDoc, which opens the remembered file or asks for one. OpenFile
 * unzips the archive into its own folder and loads it into a TVProgramDoc. It then stores the path
 * in the settings file, rebuilds the day menu and shows the selected day. Both UpdateView methods
 * clear the ListGrid and refill it between BeginUpdate and EndUpdate, and CheckEmptyGrid adds a
 * placeholder row when nothing was added. ItemClick reads each row's obj back: a programme with a
 * comment opens CommentFrm, and a channel row clicked in the first column scrolls to the next
 * channel.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Reflection;

namespace yTVProgram
{
	public class MainFrm : System.Windows.Forms.Form
	{
		/// <summary>
		/// Opened in InitMainView; holds the last opened file and the download storage path, both
		/// under the "common" section.
		/// </summary>
		private yCommon.yXMLAppSettings m_AppSettings = null;
		private System.Windows.Forms.ImageList imgList;

		OpenNETCF.Windows.Forms.ListGrid LstGrid = null;
		private System.Windows.Forms.OpenFileDialog openFileDlg;
		/// <summary>
		/// Set once in Main before the form is built: ru-RU with short date pattern dd.MM.yyyy and
		/// '.' as separator.
		/// </summary>
		public static System.Globalization.CultureInfo date_formater;
		/// <summary>
		/// Replaced by OpenFile with a new document; when a load fails and an earlier document
		/// exists, the earlier one is put back.
		/// </summary>
		TVProgramDoc programDoc = null;
		/// <summary>
		/// The day whose menu item OpenFile checks and whose programmes it shows first.
		/// </summary>
		DateTime m_dselDate;
		/// <summary>
		/// Both texts are also keys: menuDay_Click compares the clicked item's text with them to
		/// choose the view mode.
		/// </summary>
		static string CONST_STR_NOW = "В ближайшее время";
		static string CONST_STR_TODAY_AFTER = "Далее сегодня";
		private System.Windows.Forms.ImageList imgListToolBar;
		/// <summary>
		/// Path of the zipped schedule; read from settings, replaced by the open dialog or a
		/// downloaded file, and written back to settings only after a successful load.
		/// </summary>
		String m_strFileName;
		public MainFrm()
		{
			// Определяем сегодняшнюю дату, либо вчерашную (до 6 утра)
			if(DateTime.Now.Hour >= 6)
				m_dselDate = DateTime.Today;
			else m_dselDate = DateTime.Today.AddDays(-1);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			// Must follow InitializeComponent, because it hands imgList to the grid.
			InitMainView();
		}

		public void InitMainView()
		{
			LstGrid = new OpenNETCF.Windows.Forms.ListGrid();

			// The settings file sits next to the executable, named as the local path of the
			// assembly's CodeBase plus ".xml".
			m_AppSettings = new yCommon.yXMLAppSettings(new Uri(Assembly.GetExecutingAssembly().GetName().CodeBase).LocalPath + ".xml");
  			// Reads the last opened file; the Save right after writes the settings file back.
  			m_strFileName = m_AppSettings.GetNamedValue("common", "tv_file", true);
			m_AppSettings.Save();

			this.LstGrid.Location = new Point(2, 2);
			// The grid fills the client area with a 2-pixel margin on every side.
			this.LstGrid.Size = new Size(this.ClientSize.Width - 4, this.ClientSize.Height - 4);
			this.LstGrid.EvenItemColor = this.LstGrid.BackColor;
			this.LstGrid.EvenItemColor = Color.FloralWhite;
			this.LstGrid.LineColor = Color.White;
			this.LstGrid.ImageList = imgList;
			this.Controls.Add(this.LstGrid);
			LstGrid.Click += new EventHandler(ItemClick);
			// Column 0 (35 px) holds channel icons or start times, column 1 (165 px) names;
			// ItemClick treats clicks in column 0 of channel rows specially.
			this.LstGrid.ColumnItems.Add("Первая", 35);
			this.LstGrid.ColumnItems.Add("Вторая", 165);
			this.LstGrid.ShowLines = true;
			// ShowHeader reserves one 20-pixel row at the top for the column titles and calls
			// RefreshItems.
			this.LstGrid.ColumnItems.ShowHeader = true;
			CheckEmptyGrid();
		}

		protected void CheckEmptyGrid()
		{
			// Runs after every refill; the placeholder row has no obj, so ItemClick ignores clicks
			// on it.
			if(LstGrid.RowItems.Count == 0)
			{
				OpenNETCF.Windows.Forms.RowItem row = new OpenNETCF.Windows.Forms.RowItem();
				row.CellItems.Add("... Нет текущих данных ..." );
				row.CellItems.Add("... Нет текущих данных ..." );
				LstGrid.AddItem(row);
				LstGrid.Focus();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private System.Windows.Forms.MainMenu mainMenu;
		private System.Windows.Forms.MenuItem menuItem1;
		private System.Windows.Forms.MenuItem miClose;
		private System.Windows.Forms.MenuItem miOpenFile;
		private System.Windows.Forms.MenuItem miTVPro;
		private System.Windows.Forms.MenuItem miDownload;
		private System.Windows.Forms.MenuItem miAbout;
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(MainFrm));
			this.imgList = new System.Windows.Forms.ImageList();
			this.openFileDlg = new System.Windows.Forms.OpenFileDialog();
			this.imgListToolBar = new System.Windows.Forms.ImageList();
			this.mainMenu = new System.Windows.Forms.MainMenu();
			this.menuItem1 = new System.Windows.Forms.MenuItem();
			this.miOpenFile = new System.Windows.Forms.MenuItem();
			this.miClose = new System.Windows.Forms.MenuItem();
			this.miDownload = new System.Windows.Forms.MenuItem();
			this.miTVPro = new System.Windows.Forms.MenuItem();
			this.miAbout = new System.Windows.Forms.MenuItem();
			// 
			// imgList
			// 
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource"))));
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource1"))));
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource2"))));
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource3"))));
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource4"))));
			this.imgList.Images.Add(((System.Drawing.Image)(resources.GetObject("resource5"))));
			this.imgList.ImageSize = new System.Drawing.Size(16, 16);
			// 
			// openFileDlg
			// 
			this.openFileDlg.Filter = "Телепрограмма (ver. 1.0 *.tv1)|*.tv1|Все файлы (*.*)|*.*";
			// 
			// imgListToolBar
			// 
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource6"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource7"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource8"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource9"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource10"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource11"))));
			this.imgListToolBar.Images.Add(((System.Drawing.Image)(resources.GetObject("resource12"))));
			this.imgListToolBar.ImageSize = new System.Drawing.Size(20, 20);
			// 
			// mainMenu
			// 
			this.mainMenu.MenuItems.Add(this.menuItem1);
			this.mainMenu.MenuItems.Add(this.miTVPro);
			this.mainMenu.MenuItems.Add(this.miAbout);
			// 
			// menuItem1
			// 
			this.menuItem1.MenuItems.Add(this.miOpenFile);
			this.menuItem1.MenuItems.Add(this.miDownload);
			this.menuItem1.MenuItems.Add(this.miClose);
			this.menuItem1.Text = "Файл";
			// 
			// miOpenFile
			// 
			this.miOpenFile.Text = "Открыть ...";
			this.miOpenFile.Click += new System.EventHandler(this.miOpenFile_Click);
			// 
			// miClose
			// 
			this.miClose.Text = "Выход";
			this.miClose.Click += new System.EventHandler(this.miClose_Click);
			// 
			// miDownload
			// 
			this.miDownload.Text = "Загрузить из WWW ...";
			this.miDownload.Click += new System.EventHandler(this.miDownload_Click);
			// 
			// miTVPro
			// 
			this.miTVPro.Text = "ТВ программа";
			// 
			// miAbout
			// 
			this.miAbout.Text = "О программе...";
			this.miAbout.Click += new System.EventHandler(this.miAbout_Click);
			// 
			// MainFrm
			// 
			
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenu;
			this.Text = "yTV Program";
		}
		#endregion

		[MTAThread]
		static void Main() 
		{

			// The second argument lets the user's overrides of ru-RU apply; the pattern then gives
			// dates such as 15.06.2003.
			date_formater = new System.Globalization.CultureInfo("ru-RU", true);
			date_formater.DateTimeFormat.ShortDatePattern = TVSettings.DATE_FORMAT;
			date_formater.DateTimeFormat.DateSeparator = ".";

			MainFrm mainFrm = new MainFrm();
			// OpenDoc runs before Application.Run; when it returns false the form is never shown
			// and the process exits.
			if(mainFrm.OpenDoc())
				Application.Run(mainFrm);
			else 
				Application.Exit();
		}

		private void ItemClick(object sender, System.EventArgs e) 
		{
			// SelectedIndex is -1 after a click on the header or below the last row.
			if(LstGrid.SelectedIndex >= 0 && LstGrid.RowItems.Count > LstGrid.SelectedIndex)
			{
				TVProgramma program = null;
				if(LstGrid.RowItems[LstGrid.SelectedIndex].obj != null && LstGrid.RowItems[LstGrid.SelectedIndex].obj is TVProgramma)
				{
					program = LstGrid.RowItems[LstGrid.SelectedIndex].obj as TVProgramma;
					
					if(program != null && program.Comment != null)
					{
						CommentFrm cForm = new CommentFrm();
						cForm.ProgramName = program.Text;
						cForm.Comment = program.Comment;
						cForm.ShowDialog();
					}
				}
					// Переход к следущему каналу
				else if(LstGrid.RowItems[LstGrid.SelectedIndex].obj != null && LstGrid.RowItems[LstGrid.SelectedIndex].obj is TVChanel  && LstGrid.SelectedColumn == 0)
				{
					// Кликнули на первой картинке
					bool bFind = false;
					// Searches forward from the clicked row for the next channel row and, finding
					// none, wraps to the first channel row, which may be the clicked one. Example:
					// channels at rows 0, 5 and 9; a click on 5 sets TopIndex 9, a click on 9 sets
					// TopIndex 0.
					for(int i = LstGrid.SelectedIndex + 1; i < LstGrid.RowItems.Count; i++)
					{
						if(LstGrid.RowItems[i].obj != null && LstGrid.RowItems[i].obj is TVChanel)
						{
							// Setting TopIndex makes that channel the first row under the header;
							// RefreshItems clamps it to the last row.
							LstGrid.TopIndex = i;
							bFind = true;
							break;
						}
					}
					if(!bFind)
						for(int i = 0; i< LstGrid.RowItems.Count; i++)
						{
							if(LstGrid.RowItems[i].obj != null && LstGrid.RowItems[i].obj is TVChanel)
							{
								LstGrid.TopIndex = i;
								bFind = true;
								break;
							}
						}
				}
			}
		}
		/// <summary>
		/// Обновить содержимое листа программ
		/// </summary>
		private void UpdateView()
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			OpenNETCF.Windows.Forms.RowItem row;
			OpenNETCF.Windows.Forms.CellItem cell;
			// Clear comes from CollectionBase and does not call RefreshItems; the grid catches up
			// in EndUpdate.
			LstGrid.RowItems.Clear();
			// While updating, each AddItem's RefreshItems only clamps the indexes; the scroll bar
			// and repaint happen once in EndUpdate.
			LstGrid.BeginUpdate();
			try
			{
				for(int i=0; i < programDoc.alstDays.Count; i++)
				{
					// Обработка списка дней
					foreach(TVDay day in programDoc.alstDays)
					{
						row = new OpenNETCF.Windows.Forms.RowItem();
						row.ForeColor = Color.Navy;
						// Day header row: the date as dd.MM.yyyy in column 0.
						cell = row.CellItems.Add(day.Date.ToString(TVSettings.DATE_FORMAT));
						cell.ImageIndex = -1;
						LstGrid.AddItem(row);
						foreach(TVChanel chanel in (programDoc.alstDays[i] as TVDay).alstChanels)
						{
							row = new OpenNETCF.Windows.Forms.RowItem();

							// Setting BackColor turns on UseItemBackColor, so the grid's even-row
							// shading doesn't apply to this row.
							row.BackColor = Color.CornflowerBlue;
							cell = row.CellItems.Add(chanel.Text, new Font("Tahoma", 10, FontStyle.Bold), Color.White);
							cell.ImageIndex = -1;
							LstGrid.AddItem(row);
							
							foreach(yTVProgram.TVProgramma program in chanel.alstProgramms)
							{
								row = new OpenNETCF.Windows.Forms.RowItem();
								row.ForeColor = Color.Navy;
								if(program.IsShowNow)
									row.BackColor = Color.Pink;
								cell = row.CellItems.Add(program.Text);
								if(program.Comment != null)
								{
									// Underlining marks programmes with a comment, the ones
									// ItemClick opens in CommentFrm.
									Font font = new Font(row.Font.Name, row.Font.Size, row.Font.Style | FontStyle.Underline);
									row.Font = font;
								}
								// obj lets ItemClick find the programme again; channel rows get no
								// obj in this view, so clicks on them do nothing.
								row.obj = program;
								cell.ImageIndex = 11;
								LstGrid.AddItem(row);
							}
						}
					}
				}
			}
			finally
			{
				// The finally block ends the update and restores the cursor even when filling
				// throws; otherwise the grid would stay in update mode and never repaint.
				LstGrid.EndUpdate();
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
			CheckEmptyGrid();
		}

		/// <summary>
		/// Обновить содержимое листа программ
		/// Параметры: 
		///		dDay		- День programm
		///		sTime		- Время, если пустое - все программы
		///		bAndAfter	- Учитывать время до обействующего и все последующие программы
		/// </summary>
		private void UpdateView(DateTime dDay, string sTime, bool bAndAfter)
		{
			// Both time modes filter against DateTime.Now, not dDay; dDay is used only for the
			// whole day and for the FilteredListByDay fallback when programmCount is 0.
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

			LstGrid.RowItems.Clear();
			LstGrid.BeginUpdate();
			try
			{
				ArrayList alstData = null;
				int count;
				int programmCount;
				// Empty sTime shows all of dDay; otherwise bAndAfter picks FilteredListByDayToday,
				// else FilteredListByRealTime. When either finds no programmes, FilteredListByDay
				// with dDay and sTime is used instead.
				if(sTime.Length == 0)
					alstData = programDoc.FilteredListByDay(dDay, out count);
				else if(bAndAfter)
				{
					alstData = programDoc.FilteredListByDayToday(DateTime.Now, out count, out programmCount);
					if(programmCount == 0)
						alstData = programDoc.FilteredListByDay(dDay, sTime, out count);
				}
				else 
				{
					alstData = programDoc.FilteredListByRealTime(System.DateTime.Now, out count, out programmCount);
			
					if(programmCount == 0)
						alstData = programDoc.FilteredListByDay(dDay, sTime, out count);
				}

				int nChanel = 0;
				// alstData holds TVChanel and TVProgramma objects in display order; any other type
				// is skipped.
				foreach(object oProgram in alstData)
				{
					if(oProgram is TVChanel)
					{
						// Это канал, показываем вначале
						nChanel++;
						TVChanel chanel = oProgram as TVChanel;
						
						// Делаем видимую надпись
						OpenNETCF.Windows.Forms.RowItem row = new OpenNETCF.Windows.Forms.RowItem();
						row.BackColor = Color.CornflowerBlue;
						// Channel row: column 0 is a centred icon with empty text, column 1 the
						// name, both white bold on CornflowerBlue.
						OpenNETCF.Windows.Forms.CellItem cell =  row.CellItems.Add("", new Font("Tahoma", 10, FontStyle.Bold), Color.White);
						cell.imageAlign = System.Windows.Forms.HorizontalAlignment.Center;
						// count comes from the filter call. Example: count 3 gives image 4 to the
						// first two channels and 5 to the third; with count 1 every channel gets
						// 4.
						if(count > 1 && nChanel == count)
							cell.ImageIndex = 5;
						else
							cell.ImageIndex = 4;
						cell =  row.CellItems.Add(chanel.Text, new Font("Tahoma", 10, FontStyle.Bold), Color.White);
						cell.ImageIndex = -1;
						// obj holds the channel so ItemClick can jump between channel rows.
						row.obj = oProgram;
						LstGrid.AddItem(row);
					}
					if(oProgram is TVProgramma)
					{
						// Добавить программу
						TVProgramma program = oProgram as TVProgramma;
						OpenNETCF.Windows.Forms.RowItem row = new OpenNETCF.Windows.Forms.RowItem();
						row.ForeColor = Color.Navy;
						if(program.IsShowNow)
							row.BackColor = Color.Pink;
						// Start time right-aligned in the narrow column 0, name in column 1.
						OpenNETCF.Windows.Forms.CellItem cell =  row.CellItems.Add(program.StrStartTime);
						cell.textAlign = System.Windows.Forms.HorizontalAlignment.Right;
						cell = row.CellItems.Add(program.Name);
						if(program.Comment != null)
						{
							Font font = new Font(row.Font.Name, row.Font.Size, row.Font.Style | FontStyle.Underline);
							row.Font = font;
						}
						// Image 2 is shown when Types contains TVSettings.PROGTYPE_FILM.
						if(program.Types != null)
							if(program.Types.IndexOf(TVSettings.PROGTYPE_FILM) >= 0)
								cell.ImageIndex = 2;
						row.obj = program;
						LstGrid.AddItem(row);
					}
				}
			}
			finally
			{
				LstGrid.EndUpdate();
				System.Windows.Forms.Cursor.Current = Cursors.Default;
			}
			CheckEmptyGrid();
		}

		/// <summary>
		/// Открыть телепрограмму
		///   - Если имя файла уже сохранено и файл существует, открываем его
		///   - Иначе спрашиваем файл диалогом
		/// </summary>
		private bool OpenDoc()
		{
			// A null, empty or missing path falls to the dialog. Cancelling returns true, so Main
			// still shows the form with its placeholder row.
			if(m_strFileName == null || m_strFileName.Length == 0 || !System.IO.File.Exists(m_strFileName))
			{
				if (openFileDlg.ShowDialog() == DialogResult.OK)
				{
					m_strFileName = openFileDlg.FileName;
					return OpenFile();
				}
				return true;
			}
			return OpenFile();
		}

		/// <summary>
		/// Открыть файл по имени хранящемуся в m_strFileName
		/// </summary>
		/// <returns>true - open file good</returns>
		private bool OpenFile()
		{
			// Stays false when the file is missing, when unzipping or loading fails, or when
			// either throws.
			bool bRet = false;
			string tempName = "";
			// A missing file returns false with no message and nothing changed.
			if(System.IO.File.Exists(m_strFileName))  
			{
				// Готовим документ
				TVProgramDoc oldDoc = programDoc;
				// The new document is created before loading, so a failed load can restore oldDoc.
				programDoc = new TVProgramDoc();
				System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
				try
				{
					try
					{
						// Разархивируем его
						if(UnzipFile(m_strFileName, ref tempName))
						{
							programDoc.FileName = tempName;
							// The extracted file is deleted and the path saved to settings only
							// after a successful Load.
							if(programDoc.Load())
							{
								bRet = true;
								// Удаляем файл
								System.IO.File.Delete(tempName);
								// Записываем его как последний открытый
								m_AppSettings.SetNamedValue("common","tv_file",m_strFileName);
								m_AppSettings.Save();
							}
						}
					}
					catch
					{
						// Any exception from unzipping or loading ends here, and bRet stays false.
						MessageBox.Show(String.Format("Неизвестный формат файла [{0}]", m_strFileName));
					}
				}
				finally
				{
					System.Windows.Forms.Cursor.Current = Cursors.Default;
				}
				// A failed load keeps the schedule shown before it.
				if(!bRet && oldDoc != null)
				{
					programDoc = oldDoc;
					return bRet;
				}

				// Заполняем дни в меню
				while(miTVPro.MenuItems.Count > 0)
					miTVPro.MenuItems.RemoveAt(0);

				MenuItem menuEx = null;
				// Builds one item per day, then a separator and the two fixed modes; menuDay_Click
				// tells them apart by text. With no earlier document, a failed load also reaches
				// this point with the empty new document.
				foreach(TVDay day in programDoc.alstDays)
				{
					menuEx = new MenuItem();
					// Compares full DateTime values; m_dselDate is a date at midnight, so only a
					// day stored at midnight matches.
					if(day.Date.Equals(m_dselDate))
						menuEx.Checked = true;
					// menuDay_Click parses this text back into a date, so it must keep the
					// ToLongDateString form.
					menuEx.Text = day.Date.ToLongDateString();
					menuEx.Click += new EventHandler(menuDay_Click);
					miTVPro.MenuItems.Add(menuEx);
				}
				// Разделитель
				menuEx = new MenuItem();
				// A "-" text makes the item a menu separator.
				menuEx.Text = "-";
				miTVPro.MenuItems.Add(menuEx);
				// В ближайшее время
				menuEx = new MenuItem();
				menuEx.Text = CONST_STR_NOW;
				menuEx.Click += new EventHandler(menuDay_Click);
				miTVPro.MenuItems.Add(menuEx);
				// Далее сегодня
				menuEx = new MenuItem();
				menuEx.Text = CONST_STR_TODAY_AFTER;
				menuEx.Click += new EventHandler(menuDay_Click);
				miTVPro.MenuItems.Add(menuEx);
					
				// Показываем программу выбранного дня
				UpdateView(m_dselDate, "", false);
			}
			return bRet;
		}


		/// <summary>
		/// При нажатии кнопки меню дня
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void menuDay_Click(object sender, System.EventArgs e)
		{
			// Shared by every item that OpenFile adds to miTVPro.
			if (sender is MenuItem)
			{
				// Из всех выдигаем эту кнопку, остальные убираем из выбранных
				foreach(MenuItem menuItem in ((MenuItem)sender).Parent.MenuItems)
					menuItem.Checked = false;
				// Если нажата кнопка просмотра телепрограммы на ближайшее время
				if( (((MenuItem)sender).Text).CompareTo(CONST_STR_NOW) == 0)
				{
					// ToShortTimeString gives a non-empty sTime, which selects a time-filtered
					// mode; the time itself matters only if the filter falls back.
					UpdateView(DateTime.Today, DateTime.Now.ToShortTimeString(), false);
					((MenuItem)sender).Checked = true;
				}
				else if( (((MenuItem)sender).Text).CompareTo(CONST_STR_TODAY_AFTER) == 0)
				{
					UpdateView(DateTime.Today, DateTime.Now.ToShortTimeString(), true);
					((MenuItem)sender).Checked = true;
				}
				else
				{
					// The long date text is parsed with the current culture, the same culture that
					// formatted it in OpenFile.
					UpdateView(DateTime.Parse(((MenuItem)sender).Text), "", false);
					((MenuItem)sender).Checked = true;
				}
			}
		}

		#region - Zip Archive Procs -

		/// <summary>
		/// Распаковать zip-архив и получить zip-файл
		///		sZipFileName	- Имя zip-файла
		///		sUnZipFileName	- Имя распакованного файла
		/// </summary>
		private static bool UnzipFile(string sZipFileName, ref string sUnZipFileName)
		{

			// Writes every entry that has a file part and no ".." segment into the archive's
			// folder, keeping the entry's subpath. Directory entries end in a separator, so
			// GetFileName returns an empty name and they are skipped.
			ZipInputStream s = new ZipInputStream(File.OpenRead(sZipFileName));
			ZipEntry theEntry;

			// GetNextEntry returns null after the last entry.
			while ((theEntry = s.GetNextEntry()) != null)
			{
				string directoryName = Path.GetDirectoryName(sZipFileName);
				string fileName = Path.GetFileName(theEntry.Name);

				if(fileName != String.Empty && !HasParentReference(theEntry.Name))
				{
					sUnZipFileName = Path.Combine(directoryName, theEntry.Name);
					FileStream streamWriter = File.Create(sUnZipFileName);

					// Copies the entry in 2048-byte chunks until Read returns 0.
					int size = 2048;
					byte[] data = new byte[2048];
					while (true)
					{
						size = s.Read(data, 0, data.Length);
						if (size > 0)
						{
							streamWriter.Write(data, 0, size);

						}
						else
						{
							break;
						}
					}
					streamWriter.Close();
				}
			}
			s.Close();
			// Returns true whenever nothing threw, even when no entry was written; sUnZipFileName
			// then keeps the value passed in.
			return true;
		}

		/// <summary>
		/// Есть ли в имени элемента архива переход на уровень вверх ("..")
		/// </summary>
		private static bool HasParentReference(string sEntryName)
		{
			// Example: "a/../b.xml" and "..\\b.xml" give true; "a..b.xml" gives false, since only
			// a whole segment equal to ".." counts.
			foreach(string part in sEntryName.Split('/', '\\'))
			{
				if(part == "..")
					return true;
			}
			return false;
		}
		#endregion - Zip Archive Procs -

		private void miClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void miOpenFile_Click(object sender, System.EventArgs e)
		{
			// The result of OpenFile is not checked; when a load fails and an earlier document
			// exists, that document stays shown.
			if (openFileDlg.ShowDialog() == DialogResult.OK)
			{
				m_strFileName = openFileDlg.FileName;
				OpenFile();
			}
		}

		private void miAbout_Click(object sender, System.EventArgs e)
		{
			AboutFrm aboutFrm = new AboutFrm();
			aboutFrm.ShowDialog();
		}

		private void miDownload_Click(object sender, System.EventArgs e)
		{
			DownloadForm downloadForm = new DownloadForm();
			// The storage path is prefilled from settings and saved back whenever the dialog
			// returns OK, before any file is chosen.
			downloadForm.StoragePath = m_AppSettings.GetNamedValue("common", "storage_path", true);
			if(downloadForm.ShowDialog() == DialogResult.OK)
			{
				m_AppSettings.SetNamedValue("common", "storage_path", downloadForm.StoragePath);
				m_AppSettings.Save();

				if(downloadForm.ListDownloadedFiles.Count > 0)
				{
					// Выбираем файлы для открытия
					SelectYTVFileForm yTVFileDlg = new SelectYTVFileForm();
					// Names are listed in the same order as ListDownloadedFiles, so the dialog's
					// SelectedIndex also indexes that list.
					yTVFileDlg.FillListBox(downloadForm.ListDownloadedFiles);
					if(yTVFileDlg.ShowDialog() == DialogResult.OK)
					{
						// -1 when the list is empty or nothing is selected.
						if(yTVFileDlg.SelectedIndex >= 0)
						{
							try
							{
								
								m_strFileName = (string)downloadForm.ListDownloadedFiles[yTVFileDlg.SelectedIndex];
								OpenFile();
							}
							catch(Exception exp)
							{
								MessageBox.Show(exp.Message);
							}
						}
					}
					// Each dialog is disposed after its result has been read.
					yTVFileDlg.Dispose();
				}
			}
			downloadForm.Dispose();
		}
	}
}
