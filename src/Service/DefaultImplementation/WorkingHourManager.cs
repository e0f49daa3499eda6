/*
 * Works out office time for a working-hour group: whether an instant falls in a working block, how
 * many working minutes lie between two instants, and when a given number of working minutes runs
 * out. Times arrive in UTC, are converted to the mandator's time zone through timeZoneManager, and
 * are walked one day at a time. A holiday found by holidayDAO skips the whole day, and within a
 * day GetCurrentWorkingHour fetches one block at a time from workingHourDAO. The remaining methods
 * store and read holidays and working hours, normalizing their times before saving.
 */
using System;
using System.Collections;
using CalsaVel.Data;
using CalsaVel.Domain;
using CalsaVel.Support;
using Spring.Dao;
using log4net;
using Spring.Transaction.Interceptor;

namespace CalsaVel.Service.DefaultImplementation
{
    public class WorkingHourManager : IWorkingHourManager
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(WorkingHourManager));

        #region injected

        private IWorkingHourDAO workingHourDAO;
        public IWorkingHourDAO WorkingHourDAO
        {
            set { workingHourDAO = value; }
        }
        
        private IHolidayDAO holidayDAO;
        public IHolidayDAO HolidayDAO
        {
            set { holidayDAO = value; }
        }
        
        private ITaskDAO taskDAO;
        public ITaskDAO TaskDAO
        {
            set { taskDAO = value; }
        }
        
        private TimeZoneManager timeZoneManager;
        public TimeZoneManager TimeZoneManager
        {
            set { timeZoneManager = value; }
        }

        #endregion

        #region private methods
        
        /// <summary>
        /// A null group, or one for which the DAO reports no valid working hours, makes both
        /// calculations return without walking any days.
        /// </summary>
        private bool AreWorkingHoursValid(WorkingHourGroup _workingHourGroup)
        {
            return _workingHourGroup != null && workingHourDAO.ValidWorkingHourCount(_workingHourGroup) > 0;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Get the working hours of a day
        /// </summary>
        /// <param name="_localTime">Local time!</param>
        /// <param name="_localDayOfWeek">Local time's day of week</param>
        /// <param name="_workingHourGroup"></param>
        /// <returns></returns>
        public virtual WorkingHour GetCurrentWorkingHour(DateTime _localTime, DayOfWeek _localDayOfWeek, WorkingHourGroup _workingHourGroup)
        {
            WorkingHour workingHour = null;

            // A null group returns null without a query. The DAO lookup can throw
            // EmptyResultDataAccessException, which the callers handle. The loaded block's times
            // are rewritten onto the date of _localTime, keeping hour and minute, which changes
            // the loaded object itself.
            if (_workingHourGroup != null)
            {
                workingHour = workingHourDAO.LoadCurrentWorkingHour(_localTime, _localDayOfWeek, _workingHourGroup);
                workingHour.beginTime = new DateTime(_localTime.Year, _localTime.Month, _localTime.Day, workingHour.beginTime.Hour, workingHour.beginTime.Minute, 0);
                workingHour.endTime = new DateTime(_localTime.Year, _localTime.Month, _localTime.Day, workingHour.endTime.Hour, workingHour.endTime.Minute, 0);
                // An end of 00:00 means midnight at the end of the day. Example: a 22:00–00:00
                // block asked for on the 5th becomes 22:00 on the 5th to 00:00 on the 6th, instead
                // of ending before it begins.
                if (workingHour.endTime.Hour == 0 && workingHour.endTime.Minute == 0)
                    workingHour.endTime = workingHour.endTime.AddDays(1);
                // A block whose end is not after its begin, such as 08:00–08:00, counts as no
                // block, so callers get null.
                if (workingHour.endTime.Ticks <= workingHour.beginTime.Ticks)
                    workingHour = null;
            }
            return workingHour;
        }

		/// <summary>
		/// Checks whether the current datetime is a valid holiday
		/// </summary>
		/// <param name="_mandatorDateTime">Datetime local time</param>
		/// <param name="_workingHourGroup"></param>
		/// <returns></returns>
		private bool IsCurrentDayHoliday(DateTime _mandatorDateTime, WorkingHourGroup _workingHourGroup)
		{
			// Holidays are compared by calendar date, so the time is cut to midnight before
			// matches for the group are counted.
			DateTime dateToCompare = new DateTime(_mandatorDateTime.Year, _mandatorDateTime.Month, _mandatorDateTime.Day, 0, 0, 0);
			return holidayDAO.HolidayCount(dateToCompare, _workingHourGroup) > 0;
		}

        /// <summary>
        /// Determines if a date is within a working hour.
        /// </summary>
        /// <param name="_utcDateTime">UTC datetime</param>
        /// <param name="_workingHourGroup"></param>
        /// <returns>True if current datetime is in working hour. False if not or an error occurred</returns>
        public bool IsWorkingHour(DateTime _utcDateTime, WorkingHourGroup _workingHourGroup)
        {
            // The check runs in the mandator's zone, and both block bounds are inclusive, so 08:00
            // and 12:00 both lie inside an 08:00–12:00 block.
            // IncorrectResultSizeDataAccessException, which in Spring also covers the empty-result
            // case, yields false.
            try
            {
                DateTime localMandatorDateTime = timeZoneManager.ConvertFromUTCToMandatorTimeZone(_utcDateTime, _workingHourGroup.mandator);
                WorkingHour wh = GetCurrentWorkingHour(localMandatorDateTime, localMandatorDateTime.DayOfWeek, _workingHourGroup);
                return (wh.beginTime.Ticks <= localMandatorDateTime.Ticks
                        && wh.endTime.Ticks >= localMandatorDateTime.Ticks);
            }
            catch (IncorrectResultSizeDataAccessException)
            {
                return false;
            }
        }

    	/// <summary>
    	/// Calculate the timespan that has been consumed (by tasks, cases) taking the holidays and working hours into
    	/// account.
    	/// </summary>
    	/// <param name="_utcStartDate"></param>
    	/// <param name="_utcEndDate"></param>
    	/// <param name="_workingHourGroup"></param>
    	/// <returns></returns>
    	public int CalculateDateDiff(DateTime _utcStartDate, DateTime _utcEndDate, WorkingHourGroup _workingHourGroup)
    	{
    		int timeConsumed = 0;

            // Seconds are dropped from both ends so the walk moves in whole minutes and the
            // (int)TotalMinutes sums lose nothing.
            _utcStartDate = new DateTime(_utcStartDate.Year, _utcStartDate.Month, _utcStartDate.Day, _utcStartDate.Hour, _utcStartDate.Minute, 0);
            _utcEndDate = new DateTime(_utcEndDate.Year, _utcEndDate.Month, _utcEndDate.Day, _utcEndDate.Hour, _utcEndDate.Minute, 0);
            
    		DateTime mandatorStartTime = timeZoneManager.ConvertFromUTCToMandatorTimeZone(_utcStartDate, _workingHourGroup.mandator);
			DateTime mandatorEndDate = timeZoneManager.ConvertFromUTCToMandatorTimeZone(_utcEndDate, _workingHourGroup.mandator);

			// Each pass of the outer loop handles one calendar day in mandator time. The loop
			// stops once the next day's midnight is no longer before the end date.
			if (AreWorkingHoursValid(_workingHourGroup))
	    	{
	    		DateTime startRun = new DateTime(mandatorStartTime.Year, mandatorStartTime.Month, mandatorStartTime.Day);// Gibt die Startzeit für eine neue Ammenschleife an (Taskübergreifend)
                DateTime currentRun = new DateTime(mandatorStartTime.Year, mandatorStartTime.Month, mandatorStartTime.Day, mandatorStartTime.Hour, mandatorStartTime.Minute, 0); // Gibt den Start für den emporschraubungslauf für die aktuelle Stunde an oder beim 1. Mal am Tag die Startzeit des Tasks
	    		// Id of the block counted last; a lookup that returns that same block again is
	    		// treated as a loop and ends the day.
	    		long currentWorkingHourId = 0;

				while (currentRun.Ticks < mandatorEndDate.Ticks)
				{
                    #region if not a holiday then calculate time spent on the day
                    // A holiday contributes nothing, and the whole day is skipped.
                    if (!IsCurrentDayHoliday(startRun, _workingHourGroup))
                    {
                        WorkingHour currentWorkingHour;
                        try
                        {
                            // The block is looked up at currentRun; when none is found, the day
                            // contributes nothing.
                            currentWorkingHour = GetCurrentWorkingHour(currentRun, currentRun.DayOfWeek, _workingHourGroup);
                            if (currentWorkingHour != null)
                                currentWorkingHourId = currentWorkingHour.Id;
                        }
                        catch (EmptyResultDataAccessException)
                        {
                            currentWorkingHour = null;
                        }

                        while (currentWorkingHour != null)
                        {
                            if (currentRun.Ticks < currentWorkingHour.beginTime.Ticks)
                            {
                                currentRun = currentWorkingHour.beginTime;
                            }

                            // endRun is capped at the end date, so time after it is never counted.
                            DateTime endRun = currentWorkingHour.endTime;
                            if (endRun.Ticks > mandatorEndDate.Ticks)
                            {
                                endRun = mandatorEndDate;
                            }

                            // Example: currentRun 09:00, block 08:00–12:00, end date 10:30: the
                            // run jumps to 09:00, endRun is 10:30, and 90 minutes are added.
                            // An end date in the break before this block counts nothing (not a negative span).
                            TimeSpan span = new TimeSpan(Math.Max(0, endRun.Ticks - currentRun.Ticks));
                            currentRun = endRun;

                            timeConsumed += (int)span.TotalMinutes;
                                                        
                            // Reaching the end date ends the day's walk. Otherwise a block ending
                            // at midnight ends the day, and any other block end is used to look up
                            // the next block from that instant.
                            if (currentRun.Ticks == mandatorEndDate.Ticks)
                            {
                                currentWorkingHour = null;
                            }
                            else
                            {
                                if (currentWorkingHour.endTime.Hour == 0 && currentWorkingHour.endTime.Minute == 0)
                                {
                                    currentWorkingHour = null;
                                }
                                else
                            	{
	                            	try
									{
	                                	currentWorkingHour = GetCurrentWorkingHour(currentRun, currentRun.DayOfWeek, _workingHourGroup);
									}
									catch (EmptyResultDataAccessException)
									{
										currentWorkingHour = null;
									}
                                }
                            }
                            // Guards against the DAO returning the block just counted, which would
                            // keep the inner loop running forever; the repeat is logged and the
                            // day is closed.
                            if (currentWorkingHour != null)
                            {
                                if (currentWorkingHour.Id == currentWorkingHourId)
                                {
                                    log.Warn(string.Concat("EscalationService detected Working hour: ", currentWorkingHour.Id, " causing endless loop. Skipping!"));
                                    currentWorkingHour = null;
                                }
                                else
                                {
                                    currentWorkingHourId = currentWorkingHour.Id;
                                }
                            }
                        }
                    }
		            #endregion
		            
                    #region set the date to start time of the next day and get the time of the start time
                    // Every later day starts at midnight, so only the first day starts partway
                    // through.
                    startRun = startRun.AddDays(1);
	    			currentRun = new DateTime(startRun.Year, startRun.Month, startRun.Day, 0, 0, 0);
                    #endregion
                }
            }

            return timeConsumed;
    	}
    	
    	public DateTime CalculateEndDate(DateTime _utcStartDate, int _timeToConsider, WorkingHourGroup _workingHourGroup)
    	{
    		// Zero minutes return the start unchanged, without dropping seconds or converting time
    		// zones.
    		if (_timeToConsider == 0)
    		{
    			return _utcStartDate;
    		}
    		
    		// Stays DateTime.MinValue unless the minutes run out inside a block. With a negative
    		// amount, or a group without valid working hours, this value is what gets converted
    		// back.
    		DateTime recalculatedStarttimeOrConsumedTime = DateTime.MinValue;

            _utcStartDate = new DateTime(_utcStartDate.Year, _utcStartDate.Month, _utcStartDate.Day, _utcStartDate.Hour, _utcStartDate.Minute, 0);

            DateTime mandatorStartTime = timeZoneManager.ConvertFromUTCToMandatorTimeZone(_utcStartDate, _workingHourGroup.mandator);

    		if (AreWorkingHoursValid(_workingHourGroup))
    		{
	    		DateTime startRun = new DateTime(mandatorStartTime.Year, mandatorStartTime.Month, mandatorStartTime.Day);// Gibt die Startzeit für eine neue Ammenschleife an (Taskübergreifend)
                DateTime currentRun = new DateTime(mandatorStartTime.Year, mandatorStartTime.Month, mandatorStartTime.Day, mandatorStartTime.Hour, mandatorStartTime.Minute, 0); // Gibt den Start für den emporschraubungslauf für die aktuelle Stunde an oder beim 1. Mal am Tag die Startzeit des Tasks
	    		long currentWorkingHourId = 0;

	    		// Walks days as CalculateDateDiff does, but subtracts from _timeToConsider instead
	    		// of summing; the loop ends only when the minutes are used up.
	    		while (_timeToConsider > 0)
	    		{
					if (!IsCurrentDayHoliday(startRun, _workingHourGroup))
					{
                        WorkingHour currentWorkingHour;
                        try
                        {
                            currentWorkingHour = GetCurrentWorkingHour(currentRun, currentRun.DayOfWeek, _workingHourGroup);
                        }
                        catch (EmptyResultDataAccessException)
				    	{
				    		currentWorkingHour = null;
				    	}

				        if (currentWorkingHour != null)
				        {
                            currentWorkingHourId = currentWorkingHour.Id;
			
							while (currentWorkingHour != null && _timeToConsider > 0)
							{
                                if (currentRun.Ticks < currentWorkingHour.beginTime.Ticks)
								{
                                    currentRun = currentWorkingHour.beginTime;
								}
							
                                // Example: currentRun 11:00, 90 minutes left, block 08:00–12:00.
                                // endRun 12:30 is cut to 12:00, 60 minutes are taken and 30 remain
                                // for the next block or day.
                                DateTime endRun = currentRun.AddMinutes(_timeToConsider);
								TimeSpan span;
								
                                if (currentWorkingHour.endTime.Ticks < endRun.Ticks)
								{
                                    endRun = currentWorkingHour.endTime;
								}
								
                                span = new TimeSpan(endRun.Ticks - currentRun.Ticks);						
								currentRun = endRun;
								
								_timeToConsider -= (int)span.TotalMinutes;
								
								// The instant where the minutes reach zero is the result, still in
								// mandator time until the return converts it.
								if (_timeToConsider == 0)
								{
									recalculatedStarttimeOrConsumedTime = endRun;
									currentWorkingHour = null;
								}
								else
								{
                                    if (currentWorkingHour.endTime.Hour == 0 && currentWorkingHour.endTime.Minute == 0)
									{
										currentWorkingHour = null;
									}
									else
									{
                                        try
										{
                                            // currentRun equals endRun here, so the next block is
                                            // looked up from the end of the block just used.
                                            currentWorkingHour = GetCurrentWorkingHour(currentRun, endRun.DayOfWeek, _workingHourGroup);
										}
										catch (EmptyResultDataAccessException)
										{
											currentWorkingHour = null;
										}
									}
								}
								#region anti endless loop
								// Same repeated-block guard as in CalculateDateDiff.
								if (currentWorkingHour != null)
								{
                                    if (currentWorkingHour.Id == currentWorkingHourId)
									{
                                        log.Warn(string.Concat("EscalationService detected Working hour: ", currentWorkingHour.Id, " causing endless loop. Skipping!"));
										currentWorkingHour = null;
									}
									else
									{
                                        currentWorkingHourId = currentWorkingHour.Id;
									}
								}
								#endregion
							}
						}
					}
						startRun = startRun.AddDays(1);
						currentRun = new DateTime(startRun.Year, startRun.Month, startRun.Day, 0, 0, 0);
                    }
                }
    		
            // Converts the mandator-time result back to UTC.
            return timeZoneManager.ConvertFromMandatorTimeZoneToUTC(recalculatedStarttimeOrConsumedTime, _workingHourGroup.mandator);
    	}

        public IList GetHolidaysInMandatorTimeZone(string _sortColumn, string _sortOrder, WorkingHourGroup _workingHourGroup)
        {
            IList holidays = holidayDAO.LoadHolidays(_sortColumn, _sortOrder, _workingHourGroup);
            return holidays;
        }

    	public IList GetAllWorkingHoursOfGroupInMandatorTimeZone(WorkingHourGroup _workingHourGroup)
		{
            // Rows come back ordered ascending by tbWorkingHour_ID.
            return workingHourDAO.LoadWorkingHoursOfGroup(_workingHourGroup, "tbWorkingHour_ID", "ASC");
		}

    	public WorkingHour GetWorkingHourById(long _id)
    	{
    		return workingHourDAO.LoadWorkingHourById(_id);
    	}

    	public Holiday GetHolidayById(long _id)
    	{
    		return holidayDAO.LoadHolidayById(_id);
    	}

        [Transaction]
        public void SaveHoliday(Holiday _holiday)
    	{
            // Holidays are stored at midnight so that the date comparison in IsCurrentDayHoliday
            // matches them.
            DateTime dateMin = new DateTime(_holiday.holidayDate.Year, _holiday.holidayDate.Month, _holiday.holidayDate.Day, 0, 0, 0);
            _holiday.holidayDate = dateMin;

            holidayDAO.SaveHoliday(_holiday);

            // Tasks of the holiday's group in the range from midnight to the last millisecond of
            // that day are set to ACSNoCalculationPossible, in the same transaction as the save.
            taskDAO.UpdateAppointmentStatusByWorkingHour(dateMin, dateMin.AddDays(1).AddMilliseconds(-1), _holiday.workingHourGroup.Id, (int)Task.AppointmentCreatingState.ACSNoCalculationPossible);
    	}

    	public void DeleteHoliday(Holiday _holiday)
    	{
    		holidayDAO.DeleteHoliday(_holiday);
    	}

        public void SaveWorkingHour(WorkingHour _workingHour)
        {
            // Only hour and minute are kept, on the fixed date 1900-01-01. An end of 00:00 is
            // stored as 00:00 on 1900-01-02 so that it lies after the begin. GetCurrentWorkingHour
            // reads back only hour and minute.
            _workingHour.beginTime = new DateTime(1900, 1, 1, _workingHour.beginTime.Hour, _workingHour.beginTime.Minute, 0);
            _workingHour.endTime = new DateTime(1900, 1, 1, _workingHour.endTime.Hour, _workingHour.endTime.Minute, 0);
            if (_workingHour.endTime.Hour == 0 && _workingHour.endTime.Minute == 0)
                _workingHour.endTime = _workingHour.endTime.AddDays(1);

            workingHourDAO.SaveWorkingHour(_workingHour);
    	}
    	#endregion
    }
}
