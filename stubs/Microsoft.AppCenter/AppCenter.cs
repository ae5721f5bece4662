// Stands in for Microsoft.AppCenter, .Analytics and .Crashes: reporting written to the console once its service is started.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        static readonly HashSet<Type> started = new HashSet<Type>();

        /// <summary>
        /// appSecret is ignored and nothing is sent anywhere, whereas the real SDK uses the secret
        /// to send data to App Center.
        /// </summary>
        public static void Start(string appSecret, params Type[] services)
        {
            lock (started) started.UnionWith(services);
            Console.WriteLine("[AppCenter] started: " + string.Join(", ", services.Select(s => s.Name)));
        }

        internal static void Write(Type service, string text)
        {
            lock (started) if (!started.Contains(service)) return;
            Console.WriteLine($"[AppCenter {service.Name}] {text}");
        }

        internal static string Format(IDictionary<string, string> properties) =>
            properties == null ? "" : " {" + string.Join(", ", properties.Select(p => p.Key + "=" + p.Value)) + "}";
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            AppCenter.Write(typeof(Analytics), name + AppCenter.Format(properties));
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            AppCenter.Write(typeof(Crashes), exception.GetType().Name + ": " + exception.Message + AppCenter.Format(properties));
    }
}
