/*
 * Implements ILogger on top of App Center: errors go to Crashes.TrackError and can also be shown
 * in a snackbar, while events go to Analytics.TrackEvent. Both methods attach a UserName property
 * from Settings.userName before sending.
 */
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Interfaces;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using System;
using System.Collections.Generic;

namespace ZalnoZo.XForms.Services
{
    public class AppCenterLogger : ILogger
    {
        /// <summary>
        /// showError defaults to true, so callers must pass false to log without showing anything
        /// to the user.
        /// </summary>
        public void LogError(Exception exception, IDictionary<string, string> properties = null, bool showError = true)
        {
            if (showError)
            {
                AppsHelper.Snack(exception.Message, 5000, exception);
            }

            var userNameProperty = new KeyValuePair<string, string>("UserName", Settings.userName);
            // A dictionary passed by the caller gets the UserName entry added to that same
            // instance, so the caller sees it afterwards. Without one, a new dictionary holding
            // only UserName is created.
            if (properties != null)
            {
                properties.Add(userNameProperty);
            }
            else
            {
                properties = new Dictionary<string, string> { { userNameProperty.Key, userNameProperty.Value } };
            }
            Crashes.TrackError(exception, properties);
        }

        public void LogEvent(string eventName, IDictionary<string, string> properties = null)
        {
            var userNameProperty = new KeyValuePair<string, string>("UserName", Settings.userName);
            if (properties != null)
            {
                properties.Add(userNameProperty);
            }
            else
            {
                properties = new Dictionary<string, string> { { userNameProperty.Key, userNameProperty.Value } };
            }
            Analytics.TrackEvent(eventName, properties);
        }
    }
}
