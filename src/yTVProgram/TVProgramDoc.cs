/*
 * Reads a TV schedule from XML into days, channels and programmes, and builds the flat lists a
 * display shows. Load fills TVDay objects with TVChanel and TVProgramma items. FindDay locates a
 * day by date, and GetNegbDayProgramms joins a day's channels with their programmes from the
 * neighbouring days. The filter methods walk such lists, keep programmes near a reference time and
 * set IsShowNow on the one airing then. Because the programme objects are shared, the flags
 * reflect the latest filter call. Returned lists mix TVChanel markers with the TVProgramma items
 * that follow each one.
 */
#region Using Directives

using System;
using System.Globalization;
using System.Xml;
using System.Collections;

#endregion

namespace yTVProgram
{
	/// <summary>
	/// One broadcast item of a channel, holding texts as read from the file plus two times:
	/// StartTime, parsed from the start text, and RealTime, parsed from the real_time text.
	/// </summary>
	public class TVProgramma
	{
		#region Fields (4)

		public string Name;
		public string Comment;
		public string Types;
		String startTime;
		public string FinishTime;
        /// <summary>
        /// Each filter resets this to false on every programme it visits, then sets it true on the
        /// one airing at its reference time.
        /// </summary>
        public bool IsShowNow = false;
        private DateTime m_realTime;
        /// <summary>
        /// Back reference that FilteredListByDayToday follows to reach the day this programme was
        /// listed under.
        /// </summary>
        public TVChanel m_Chanel;

		#endregion Fields

		#region Constructors (1)

		public TVProgramma(TVChanel chanel)
		{
            m_Chanel = chanel;
		}
		#endregion Constructors

		#region Properties (2)

	    public DateTime RealTime
	    {
	        get { return m_realTime; }
	    }

        /// <summary>
        /// Parses with the current culture, because the provider is null, and the text must match
        /// TVSettings.DATE_TIME_FORMAT exactly or a FormatException is thrown. Until this is
        /// called, RealTime stays DateTime.MinValue.
        /// </summary>
        public void SetRealTime(string aValue)
        {
            m_realTime = DateTime.ParseExact(aValue,
                                             TVSettings.DATE_TIME_FORMAT,
                                             null);
        }
		public string StrStartTime
		{
			get { return startTime; }
			// Trimmed so that the length test in Text sees only the time characters; assigning
			// null throws.
			set { startTime = value.Trim(); }
		}

		public DateTime StartTime
		{
			// Parsed anew on every read; FilteredListByDay with a time string compares these
			// values.
			get { return DateTime.Parse( StrStartTime, MainFrm.date_formater, DateTimeStyles.None); }
		}

		#endregion Properties

	    #region Properties (1)

	    public string Text
		{
			get {
				// Pads a four-character time with a leading zero so rows line up, e.g. start
				// "9:30" and name "News" give "09:30 - News"; other lengths are shown as stored.
				// StrStartTime must be set first.
				if (StrStartTime.Length == 4)
				{
					return string.Format("0{0} - {1}", startTime, Name);
				}
				else
				{
					return string.Format("{0} - {1}", startTime, Name);
				}
			}
		}

	    #endregion Properties
	}

	/// <summary>
	/// Holds the parsed schedule in alstDays, a list of TVDay, each with TVChanel entries whose
	/// alstProgramms hold TVProgramma items; the filter methods flatten this tree into display
	/// lists.
	/// </summary>
	public class TVProgramDoc
	{
		#region Fields (2)

		private string strFileName;
        public ArrayList alstDays;
        /// <summary>
        /// Half-width of the filters' time window: with 1 and a reference time of 20:00, programmes
        /// from 19:00 to 21:00 inclusive qualify. Being static, it is shared by every document.
        /// </summary>
        public static int DELTA_TIME_HOURS = 1;

        #endregion Fields

		#region Constructors (1)

		public TVProgramDoc()
		{
            alstDays = new ArrayList();

		}
		#endregion Constructors

		#region Properties (1)

		public string FileName
		{
			get { return strFileName; }
			set { strFileName = value; }
		}

		#endregion Properties

		#region Methods (6)

		// Public Methods (6) 

		public bool Load()
		{
			// Load throws on a missing or malformed file. Since Clear runs only after a successful
			// parse, the previous days are kept in that case. When it returns, the result is
			// always true.
			XmlDocument  xDoc = new XmlDocument();
			xDoc.XmlResolver = null;
			xDoc.Load(strFileName);

            alstDays.Clear();

			for( int i=0; i< xDoc.DocumentElement.ChildNodes.Count; i++)
			{
				// Only day elements that have a name attribute are read; other root children are
				// skipped. A chanel element must have a name attribute, or reading it throws.
				if (xDoc.DocumentElement.ChildNodes[i].Name == "day" && 
									xDoc.DocumentElement.ChildNodes[i].Attributes["name"] != null )
				{
                    TVDay day = new TVDay();
                    day.Name = xDoc.DocumentElement.ChildNodes[i].Attributes["name"].Value;
                    alstDays.Add(day);

					foreach (XmlNode node in xDoc.DocumentElement.ChildNodes[i].ChildNodes)
					{
						if (node.Name == "chanel")
						{
                            
							TVChanel aChanel = new TVChanel(day);
							aChanel.Name = node.Attributes["name"].Value.Trim();
                            day.alstChanels.Add(aChanel);
						
							foreach(XmlNode program in node.ChildNodes)
							{
								if (program.Name == "program")
								{
									TVProgramma aProgramma = new TVProgramma(aChanel);
									// The recognised fields are name, start, comment, types and
									// real_time. A repeated field overwrites the earlier one, and
									// an unparsable real_time throws out of Load.
									foreach (XmlNode progrFields in program.ChildNodes)
									{
										if (progrFields.Name == "name")
										{
											aProgramma.Name = progrFields.InnerText.Trim();
										}
										if (progrFields.Name == "start")
										{
                                            aProgramma.StrStartTime=progrFields.InnerText;
										}
										if (progrFields.Name == "comment")
										{
											aProgramma.Comment = progrFields.InnerText;
										}
										if (progrFields.Name == "types")
										{
											aProgramma.Types = progrFields.InnerText;
										}
                                        if (progrFields.Name == "real_time")
                                        {
                                            aProgramma.SetRealTime(progrFields.InnerText);
                                        }
									}
									aChanel.alstProgramms.Add(aProgramma);
								}
							}
						}
					}
				}
			}
            return true;

		}

        /// <summary>
        /// Linear search returning the first day whose Date equals dDay exactly, time part
        /// included, or null.
        /// </summary>
        public TVDay FindDay(DateTime dDay)
        {
            foreach (TVDay day in alstDays)
            {
                if (day.Date.Equals(dDay))
                    return day;

            }
            return null;
        }

        /// <summary>
        /// Builds one flat list in which each TVChanel is followed by its programmes; callers tell
        /// the two apart by type. For a found day D, each channel gets the programmes of the
        /// same-named channel on D-1, then D, then D+1, e.g. [A, A(D-1)..., A(D)..., A(D+1)...].
        /// Channels present only on neighbouring days are not listed.
        /// </summary>
        public ArrayList GetNegbDayProgramms(DateTime dDay)
        {
            ArrayList alstNegb = new ArrayList();
            TVDay terminDay = FindDay(dDay);
            if (terminDay != null)
            {
                foreach (TVChanel chnl in terminDay.alstChanels)
                {
                    alstNegb.Add(chnl);
                    
                        TVDay prevDay = FindDay(terminDay.Date.AddDays(-1d));
                        if (prevDay != null)
                        {
                            TVChanel prevChnl = prevDay.FindChanel(chnl.Name);
                            if (prevChnl != null)
                            {
                                alstNegb.AddRange(prevChnl.alstProgramms);
                            }
                        }

                    alstNegb.AddRange(chnl.alstProgramms);

                    {
                        TVDay nextDay = FindDay(dDay.Date.AddDays(1d));
                        if (nextDay != null)
                        {
                            TVChanel nextChnl = nextDay.FindChanel(chnl.Name);
                            if (nextChnl != null)
                            {
                                alstNegb.AddRange(nextChnl.alstProgramms);
                            }
                        }
                    }
                }
            }
            else
            {
                // D is missing, so the channels come from D-1 with their programmes plus those of
                // D+1 (prevDay plus 2 days). If D-1 is missing too, only D+1 channels and
                // programmes are used, and the list is empty when neither day exists.
                TVDay prevDay = FindDay(dDay.AddDays(-1d));
                if (prevDay != null)
                {
                    foreach (TVChanel prevChnl in prevDay.alstChanels)
                    {
                        alstNegb.Add(prevChnl);
                            alstNegb.AddRange(prevChnl.alstProgramms);

                        {
                            TVDay nextDay = FindDay(prevDay.Date.AddDays(2d));
                            if (nextDay != null)
                            {
                                TVChanel nextChnl = nextDay.FindChanel(prevChnl.Name);
                                if (nextChnl != null)
                                {
                                    alstNegb.AddRange(nextChnl.alstProgramms);
                                }
                            }
                        }

                           
                    }
                }
                else
                {
                    TVDay nextDay = FindDay(dDay.AddDays(1d));
                    if (nextDay != null)
                    {
                        foreach (TVChanel nextChnl in nextDay.alstChanels)
                        {
                            alstNegb.Add(nextChnl);
                            alstNegb.AddRange(nextChnl.alstProgramms);
                        }
                    }
                }
            }
            return alstNegb;

        }
        /// <summary>
        /// Keeps, per channel, the programmes whose RealTime lies within DELTA_TIME_HOURS of
        /// aDateTimeDay, and also marks and keeps the one airing at that moment even when it
        /// started earlier. The counts are the number of channel markers and of programmes put in
        /// the list.
        /// </summary>
        public ArrayList FilteredListByRealTime(DateTime aDateTimeDay, out int iChanelCount, out int iProgrammCount)
        {
            iChanelCount = 0; iProgrammCount = 0; 
            ArrayList alstFiltered = new ArrayList();
            
            ArrayList alstNegb = GetNegbDayProgramms(aDateTimeDay.Date);

            TVProgramma prevProgram  = null ;
            TVProgramma showProgram = null;

            foreach (object obj in alstNegb)
            {
                if (obj is TVChanel)
                {
                    alstFiltered.Add(obj);
                    iChanelCount++;
                    // A channel marker starts a new run, so the airing test cannot pair programmes
                    // of two channels.
                    prevProgram = null;
                    showProgram = null;
                    continue;
                }
                if (obj is TVProgramma)
                {
                    TVProgramma prg = obj as TVProgramma;
                    prg.IsShowNow = false;
                    
                    if (prg.RealTime >= aDateTimeDay.AddHours(-DELTA_TIME_HOURS) && prg.RealTime <= aDateTimeDay.AddHours(DELTA_TIME_HOURS))
                    {
                        alstFiltered.Add(prg);
                        iProgrammCount++;
                        showProgram=prg;
                    }

                    // prevProgram is airing when it started at or before the reference time and
                    // the next one starts after it. Example, reference 20:00: items at 18:00 and
                    // 21:30 both fall outside 19:00–21:00, so 18:00 is marked and appended, giving
                    // [channel, 18:00].
                    if (prevProgram != null &&  prevProgram.RealTime <= aDateTimeDay && prg.RealTime > aDateTimeDay)
                    {
                        prevProgram.IsShowNow = true;
                        // Skips prevProgram when it is the second-to-last item or is showProgram,
                        // the cases where it was already listed. Example: 19:30 and 20:30 both in
                        // the window give [..., 19:30, 20:30], and 19:30 sits at Count-2.
                        if ((alstFiltered.Count < 2 || prevProgram != alstFiltered[alstFiltered.Count - 2]) &&
                            prevProgram != showProgram)
                        {
                            // When nothing has been kept yet for this channel, it is appended;
                            // otherwise it goes before the last element, so it precedes the
                            // programme kept after it.
                            if (showProgram == null)
                            {
                                alstFiltered.Add(prevProgram);
                                iProgrammCount++;
                            }
                            else
                            {
                                alstFiltered.Insert(alstFiltered.Count-1, prevProgram);
                                iProgrammCount++;
                            }
                                

                        }
                        
                    }
                    prevProgram = prg;
                    continue;
                }

            }
            return alstFiltered;
        }
        /// <summary>
        /// Applies the same window and airing rule to one day only, without neighbouring days,
        /// using StartTime and the aTime text parsed with the same formatter. No programme count is
        /// returned.
        /// </summary>
        public ArrayList FilteredListByDay(DateTime aDateDay, string aTime, out int iChanelCount)
        {
            ArrayList alstFiltered = new ArrayList();
            iChanelCount = 0;
            TVDay day = FindDay(aDateDay);
            DateTime dtTime = DateTime.Parse(aTime, MainFrm.date_formater, DateTimeStyles.None);

            if (day != null)
            {

                foreach (TVChanel chanel in day.alstChanels)
                {
                    alstFiltered.Add(chanel);
                    iChanelCount++;
                    TVProgramma prevProgram = null;
                    TVProgramma showProgram = null;

                    foreach (TVProgramma program in chanel.alstProgramms)
                    {
                        program.IsShowNow = false;
                        if (program.StartTime >= dtTime.AddHours(-DELTA_TIME_HOURS) && program.StartTime <= dtTime.AddHours(DELTA_TIME_HOURS))
                        {
                            alstFiltered.Add(program);
                            showProgram = program;
                        }
                        if (prevProgram != null && prevProgram.StartTime <= dtTime && program.StartTime > dtTime)
                        {
                            prevProgram.IsShowNow = true;
                            if ((alstFiltered.Count < 2 || prevProgram != alstFiltered[alstFiltered.Count - 2]) &&
                                prevProgram != showProgram)
                            {
                                // Index Count appends when nothing has been kept yet; Count-1
                                // places it before the last element.
                                alstFiltered.Insert(showProgram == null ? alstFiltered.Count : alstFiltered.Count - 1, prevProgram);
                            }

                        }
                        prevProgram = program;
                    }
                }
            }
            return alstFiltered;
        }
        /// <summary>
        /// Lists every programme of the day under its channel and marks the one airing now,
        /// comparing RealTime with DateTime.Now.
        /// </summary>
        public ArrayList FilteredListByDay(DateTime aDateDay,  out int iChanelCount)
        {
            ArrayList alstFiltered = new ArrayList();
            iChanelCount = 0;
            DateTime dtTime = DateTime.Now;

            TVDay day = FindDay(aDateDay);

            if (day != null)
            {

                foreach (TVChanel chanel in day.alstChanels)
                {
                    alstFiltered.Add(chanel);
                    iChanelCount++;
                    TVProgramma prevProgram = null;
                    TVProgramma showProgram = null;

                    foreach (TVProgramma program in chanel.alstProgramms)
                    {
                        program.IsShowNow = false;
                        {
                            alstFiltered.Add(program);
                            showProgram = program;
                        }
                        if (prevProgram != null && prevProgram.RealTime <= dtTime && program.RealTime > dtTime)
                        {
                            prevProgram.IsShowNow = true;
                            if (alstFiltered.Count > 1 &&  prevProgram != alstFiltered[alstFiltered.Count - 2] &&
                                prevProgram != showProgram)
                            {
                                alstFiltered.Insert(alstFiltered.Count - 1, prevProgram);
                            }

                        }
                        prevProgram = program;
                    }
                }
            }
            return alstFiltered;
        }
        /// <summary>
        /// Works like FilteredListByRealTime, but also keeps programmes starting after the window
        /// end when they belong to the requested day, so the rest of that day stays listed.
        /// Example, reference 20:00: a 23:00 programme of that day is kept, while next-day entries
        /// later than 21:00 are dropped.
        /// </summary>
        public ArrayList FilteredListByDayToday(DateTime aDateTimeDay, out int iChanelCount, out int iProgrammCount)
        {
            iChanelCount = 0; iProgrammCount = 0; 
            ArrayList alstFiltered = new ArrayList();
            
            ArrayList alstNegb = GetNegbDayProgramms(aDateTimeDay.Date);

            TVProgramma prevProgram  = null ;
            TVProgramma showProgram = null;

            foreach (object obj in alstNegb)
            {
                if (obj is TVChanel)
                {
                    alstFiltered.Add(obj);
                    iChanelCount++;
                    prevProgram = null;
                    showProgram = null;
                    continue;
                }
                if (obj is TVProgramma)
                {
                    TVProgramma prg = obj as TVProgramma;
                    prg.IsShowNow = false;
                    
                    if (prg.RealTime >= aDateTimeDay.AddHours(-DELTA_TIME_HOURS) && prg.RealTime <= aDateTimeDay.AddHours(DELTA_TIME_HOURS))
                    {
                        alstFiltered.Add(prg);
                        iProgrammCount++;
                        showProgram=prg;
                    }
                    else
                        if (prg.RealTime >= aDateTimeDay.AddHours(-DELTA_TIME_HOURS))
                        {
                            // The day is reached through the programme's channel, so programmes
                            // that GetNegbDayProgramms took from neighbouring days fail this test.
                            if (prg.m_Chanel.m_Day.Date.Date == aDateTimeDay.Date)
                            {
                                alstFiltered.Add(prg);
                                iProgrammCount++;
                                showProgram = prg;
                            }
                                
                        }

                    if (prevProgram != null &&  prevProgram.RealTime <= aDateTimeDay && prg.RealTime > aDateTimeDay)
                    {
                        prevProgram.IsShowNow = true;
                        if ((alstFiltered.Count < 2 || prevProgram != alstFiltered[alstFiltered.Count - 2]) &&
                            prevProgram != showProgram)
                        {
                            if (showProgram == null)
                            {
                                alstFiltered.Add(prevProgram);
                                iProgrammCount++;
                            }
                            else
                            {
                                alstFiltered.Insert(alstFiltered.Count-1, prevProgram);
                                iProgrammCount++;
                            }
                                

                        }
                        
                    }
                    prevProgram = prg;
                    continue;
                }

            }
            return alstFiltered;
        }
		#endregion Methods
	}
}
