/*
 * Static helpers that turn dates, times and minute counts into display strings and back. Some take
 * a DateTime and zero-pad its fields. Others take API time text, split it by hand, and throw on
 * text that lacks the expected separators or numeric parts. getTimeFormatByMins and
 * getMinsByFormatedTime convert in both directions between a minute count and an "Nh M" string.
 */
using System;

namespace FlightsTracker
{
    public class Functions
    {
        /// <summary>
        /// Zero-pads month and day by hand, so month 3 and day 7 become "03" and "07", giving
        /// year-month-day with dashes.
        /// </summary>
        public static string getDateFormat(DateTime date)
        {
            string month = date.Month.ToString();
            string day = date.Day.ToString();

            if (date.Month < 10)
            {
                month = "0" + date.Month;
            }
            if (date.Day < 10)
            {
                day = "0" + date.Day;
            }

            return date.Year + "-" + month + "-" + day;
        }

        //	return "09:41:12" format
        public static string getTimeFormat(DateTime date)
        {
            // Same padding for each field: 9 hours, 5 minutes and 0 seconds give "09:05:00".
            string hour = date.Hour.ToString();
            string minute = date.Minute.ToString();
            string second = date.Second.ToString();

            if (date.Hour < 10)
            {
                hour = "0" + date.Hour;
            }
            if (date.Minute < 10)
            {
                minute = "0" + date.Minute;
            }
            if (date.Second < 10)
            {
                second = "0" + date.Second;
            }

            return hour + ":" + minute + ":" + second;
        }

        //	return "09:21 AM" or "12:54 PM" format
        public static string getTimeFormatByString(string date)
        {
            // Empty text and the "---" placeholder both pass through as "---", so a missing time
            // stays a placeholder in the display.
            if (date == "" || date == "---")
            {
                return "---";
            }

            string[] date_temp;

            // The time is taken as the second piece after splitting on 'T', or on a space if there
            // is no 'T'; input with neither separator throws on the index below.
            date_temp = date.Split('T');
            if (date_temp.Length == 1)
            {
                date_temp = date.Split(' ');
            }
            string[] time_temp = date_temp[1].Split(':');

            // Worked examples: hour "15" is above 12 and gives 3; hour "09" stays 9; hour "00"
            // gives 0, which the next check turns into 12.
            int hour = int.Parse(time_temp[0]) > 12 ? (int.Parse(time_temp[0]) - 12) < 0 ? 12 - (int.Parse(time_temp[0]) - 12) : (int.Parse(time_temp[0]) - 12) : int.Parse(time_temp[0]);
            if (hour == 0)
            {
                hour = 12;
            }
            string result = "";
            // AM or PM is chosen from the 24-hour value, not the converted one, so "12:10" becomes
            // "12:10 PM" and "00:05" becomes "12:05 AM". Minutes are copied as written.
            if (int.Parse(time_temp[0]) < 12)
            {
                result = hour + ":" + time_temp[1] + " AM";
            }
            else
            {
                result = hour + ":" + time_temp[1] + " PM";
            }

            return result;
        }

        //	return "September 22"
        public static string getDateFormatByDateString(string dateSTR)
        {
            // Works with any text DateTime.Parse accepts, unlike getDateFormatByString, which
            // needs dashes.
            DateTime date = DateTime.Parse(dateSTR);
            string[] months = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"
        };
            return months[DateTime.Parse(dateSTR).Month - 1] + " " + DateTime.Parse(dateSTR).Day;
        }

        //	return "September 22"
        public static string getDateFormatByString(string date)
        {
            string[] months = { "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December"
        };

            char[] delimiter = { '-' };
            // Expects at least three dash-separated parts whose second and third are plain
            // numbers; "…-09-22" gives month 9 and day 22, so "September 22". A time glued to the
            // day makes int.Parse throw.
            string[] date_temp = date.Split(delimiter);
            int month = int.Parse(date_temp[1]);
            int day = int.Parse(date_temp[2]);

            return months[month - 1] + " " + day;
        }

        public static string getDateFormateByFormat(string dateSTR)
        {
            // Rebuilds the parsed value as zero-padded year-month-day, then 'T', then hours,
            // minutes and seconds.
            DateTime date = DateTime.Parse(dateSTR);

            string year = "2016";
            string month = "00";
            string day = "00";
            string hh = "00";
            string mm = "00";
            string ss = "00";

            year = date.Year + "";
            month = date.Month >= 10 ? date.Month + "" : "0" + date.Month;
            day = date.Day >= 10 ? date.Day + "" : "0" + date.Day;

            hh = date.Hour >= 10 ? date.Hour + "" : "0" + date.Hour;
            mm = date.Minute >= 10 ? date.Minute + "" : "0" + date.Minute;
            ss = date.Second >= 10 ? date.Second + "" : "0" + date.Second;

            return year + "-" + month + "-" + day + "T" + hh + ":" + mm + ":" + ss;
        }
        //	return "1h 25" format
        public static string getTimeFormatByMins(int mins)
        {
            // 85 gives 1 hour and remainder 25, so "1h 25"; 45 gives no hour part, so "45".
            double minTemp = mins % 60;
            string hourTemp = "";
            if (mins / 60 > 0)
            {
                hourTemp = (mins / 60) + "h ";
            }
            return hourTemp + Math.Round(minTemp);
        }

        public static int getMinsByFormatedTime(string timeSTR)
        {
            // Inverse of getTimeFormatByMins: "1h 25" splits into "1" and " 25", so 60 + 25 = 85;
            // text without 'h' is read as plain minutes.
            string[] timeList = timeSTR.Split('h');
            if (timeList.Length == 1)
            {
                return int.Parse(timeSTR);
            }
            else
            {
                return int.Parse(timeList[0]) * 60 + int.Parse(timeList[1].Trim());
            }
        }

        public static int getAfterMins(DateTime arrivalTime, int beforeMins)
        {
            // Minutes from now until beforeMins ahead of arrival, rounded: arrival 90 minutes away
            // with beforeMins 30 gives 60. Negative once that point has passed.
            return (int)Math.Round(arrivalTime.AddMinutes(-1 * beforeMins).Subtract(DateTime.Now).TotalMinutes);
        }

        //	return "AGS" from "(AGS)"
        public static string getFSCodeByString(string str)
        {
            // Drops the first character of the text before ')', so "(AGS) Augusta" also yields
            // "AGS"; the code assumes that character is '('.
            return str.Split(')')[0].Substring(1);
        }
    }
}
