using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalnoZo.XForms.Helpers;
using ZalnoZo.XForms.Models;
using ZalnoZo.XForms.ViewModels;
using ZalnoZo.XForms.Views.Manager.MonEquipe;

namespace ZalnoZo.XForms
{
    /// <summary>
    /// "Fréquemment utilisés": the services of the spaces, each open counted in Settings.ClickedAppsList
    /// (JSON name → count), most used first. Icons are the grey ones; HorizontalList drops "Gray" for its bounce.
    /// </summary>
    public static partial class AppsHelper
    {
        private static List<LocalApp> localApps = new List<LocalApp>();

        public static void InitLocalApps()
        {
            // The spaces' catalogue, with the Manager space's "Mon Equipe" that EspacesViewModel.FillList adds.
            localApps = EspacesViewModel.ServiceList
                .Append(new EspacesDto { Id = 13, LocalEcpace = AppEcpace.MANAGER, LocalName = LocalAppNames.MON_EQUIPE, Image = "iconDemandesAbsecenseManager.png", Destination = typeof(MonEquipePage), Name = "Mon Equipe" })
                .Select(s => new LocalApp { Id = s.Id, Name = s.Name, Image = s.Image.Replace(".png", "Gray.png"), Destination = s.Destination, localName = s.LocalName, localEcpace = (LocalAppEcpace)s.LocalEcpace })
                .ToList();
        }

        public static IEnumerable<LocalApp> GetTopLocalApps()
        {
            var clicks = ClickedApps();
            foreach (var app in localApps)
                app.ClicksCount = clicks.TryGetValue(app.localName.ToString(), out var count) ? count : 0;
            return localApps.Where(a => a.ClicksCount > 0).OrderByDescending(a => a.ClicksCount);
        }

        public static void NewAppClicked(LocalAppNames localName)
        {
            var clicks = ClickedApps();
            clicks[localName.ToString()] = (clicks.TryGetValue(localName.ToString(), out var count) ? count : 0) + 1;
            Settings.ClickedAppsList = JsonConvert.SerializeObject(clicks);
        }

        private static Dictionary<string, int> ClickedApps()
        {
            return string.IsNullOrEmpty(Settings.ClickedAppsList) ? new Dictionary<string, int>()
                : JsonConvert.DeserializeObject<Dictionary<string, int>>(Settings.ClickedAppsList);
        }
    }
}
