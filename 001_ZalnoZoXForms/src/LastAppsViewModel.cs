/*
 * Exposes the apps returned by AppsHelper.GetTopLocalApps as a bindable list, loaded at
 * construction and reloaded by Refresh.
 */
using ZalnoZo.XForms.ViewModels;
using System.Collections.Generic;
using System.Linq;

namespace ZalnoZo.XForms
{
    public class LastAppsViewModel : ViewModelBase
    {
        /// <summary>
        /// Public backing field: writing it directly bypasses SetProperty.
        /// </summary>
        public List<LocalApp> lastApps;
        public List<LocalApp> LastApps
        {
            get { return lastApps; }
            set
            {
                SetProperty(ref lastApps, value);

            }
        }

        internal LastAppsViewModel()
        {
            LastApps = AppsHelper.GetTopLocalApps().ToList();
        }

        public void Refresh()
        {
            LastApps = AppsHelper.GetTopLocalApps().ToList();
        }
    }
}
