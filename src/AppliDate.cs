/*
 * Persists the install date and the previous-launch date in PlayerPrefs and reports how many whole
 * days have passed since each. The static constructor runs before the first use of AppliDate. It
 * loads both values, or writes today's date for any key that is missing.
 */
using System;
using UnityEngine;


public static class DateExtention
{
    /// <summary>
    /// TimeSpan.Days truncates toward zero, so 1 day and 23 hours gives 1. The result is negative
    /// when sub is later than self.
    /// </summary>
    public static int CourseDays(this DateTime self, DateTime sub)
    {
        return (self - sub).Days;
    }
}

public class AppliDate 
{
    public static DateTime NowDate
    {
        get => DateTime.Now;
    }

    private static DateTime beforedate;
    /// <summary>
    /// Only the date part is returned and persisted, so a value read back after a restart sits at
    /// midnight.
    /// </summary>
    public static DateTime BeforeDate
    {
        get => beforedate.Date;

        set
        {
            beforedate = value;
            PlayerPrefs.SetString("前回起動した日",beforedate.Date.ToBinary().ToString());
        }
    }

    private static DateTime installdate;
    public static DateTime InstallDate
    {
        get => installdate.Date;
        private set
        {
            installdate = value;
            PlayerPrefs.SetString("インストした日",installdate.Date.ToBinary().ToString());
        }
    }


    public static bool IsFirstStartup
    {
        get; private set;
    }

    /// <summary>
    /// On the very first run both keys are missing, so both dates become today and IsFirstStartup
    /// is true.
    /// </summary>
    static AppliDate()
    {
        if(!PlayerPrefs.HasKey("前回起動した日"))
        {
            BeforeDate = NowDate;
        }
        else
        {
            long num = 0;
            // When the stored text fails to parse, num stays 0, and FromBinary(0) gives DateTime's
            // minimum value.
            long.TryParse(PlayerPrefs.GetString("前回起動した日"), out num);
            beforedate = DateTime.FromBinary(num);
        }

        //インストール日を入れる
        if(!PlayerPrefs.HasKey("インストした日"))
        {
            IsFirstStartup = true;
            InstallDate = NowDate;
        }
        else
        {
            IsFirstStartup = false;
            long num = 0;
            long.TryParse(PlayerPrefs.GetString("インストした日"), out num);
            installdate = DateTime.FromBinary(num);
        }
    }

    public static int CourseInstDays()
    {
        // NowDate keeps the time of day, while InstallDate is at midnight. For example, installing
        // yesterday and checking today at 10:00 gives a 34-hour span, which is 1 day.
        return NowDate.CourseDays(InstallDate);
    }


    public static int CourseBeforeDays()
    {
        return NowDate.CourseDays(BeforeDate);
    }

    public static void Debug_NextDay()
    {

    }


}
