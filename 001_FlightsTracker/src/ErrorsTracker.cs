/*
 * Builds one analytics event name out of an error's context and sends it through the analytics
 * service taken from the app's container. The parts are the caller member, the caller file, an
 * optional message, any extra key/value pairs and the exception's type name. They are joined with
 * underscores and have their spaces removed. The extension method lets an exception report itself
 * with just a message.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using FlightsTracker.Services;

namespace FlightsTracker
{
    public static class ErrorsTracker
    {
        public static void TrackError(Exception Ex = null, string Message = null, Dictionary<string, string> dict = null, [CallerMemberName] string CallerName = null, [CallerFilePath] string CallerFile = null, [CallerLineNumber] int CallerLineNumber = 0)
        {
            var _analyticsService = App.Resolve<IAnalyticsService>();

            Dictionary<string, string> MessageDictionary = new Dictionary<string, string>();

            if (!string.IsNullOrEmpty(CallerName))
            {
                MessageDictionary["CallerName"] = CallerName;
            }

            if (!string.IsNullOrEmpty(CallerFile))
            {
                MessageDictionary["CallerFile"] = CallerFile;
            }

            if (!string.IsNullOrEmpty(Message))
            {
                MessageDictionary["Message"] = Message;
            }

            if (dict != null)
            {
                foreach (var item in dict)
                {
                    // Extra pairs are copied after the caller and message entries, so a key such
                    // as "Message" here replaces the value set above.
                    MessageDictionary[item.Key] = item.Value;
                }
            }

            if (Ex != null)
            {
                // Only the exception's type name is recorded. It is written after the extra pairs,
                // so a "ExceptionType" key in dict is overwritten.
                MessageDictionary["ExceptionType"] = Ex.GetType().Name;
            }

            var allValues = "";
            // Values are joined in the dictionary's enumeration order. For example, caller "Load",
            // file "/a/B.cs" and message "bad id" give "ErrorMessage_Load_/a/B.cs_badid" after the
            // spaces are removed.
            foreach (var item in MessageDictionary.Values)
            {
                allValues += "_" + item;
            }

            var message = allValues.Replace(" ", "");

            _analyticsService.TrackEvent("ErrorMessage" + message);
        }
    }
}

namespace FlightsTracker
{
    public static class ExceptionExtensions
    {
        public static void TrackError(this Exception ex, string message)
        {
            ErrorsTracker.TrackError(ex, message);
        }
    }
}
