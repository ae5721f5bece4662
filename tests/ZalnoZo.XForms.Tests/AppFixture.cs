using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms.Internals;
using Xunit;
using ZalnoZo.Phone;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ZalnoZo.XForms.Tests
{
    /// <summary>The server on a free loopback port, shared by all tests; each test starts its own phone.</summary>
    public sealed class AppFixture : IDisposable
    {
        public readonly string Url;
        public readonly WebApplication Server;
        PhoneHost last;

        public AppFixture()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            Url = $"http://127.0.0.1:{port}";
            Server = ZalnoZo.Server.ServerApp.Build(new[] { "--urls", Url });
            Server.StartAsync().GetAwaiter().GetResult();
        }

        /// <summary>A phone with fresh settings (a new install), or on the last phone's settings (a restart), on the app's first screen.</summary>
        public PhoneHost Phone(bool restart = false)
        {
            if (!restart) Environment.SetEnvironmentVariable("PLUGIN_SETTINGS_PATH", Path.Combine(Path.GetTempPath(), $"zalnozo-{Guid.NewGuid():N}.json"));
            // A new start of the app's process: App's static caches as a first load leaves them, and a ticker on this phone's UI thread.
            var app = Type.GetType("ZalnoZo.XForms.App, ZalnoZo.XForms", true);
            foreach (var f in app.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic).Where(f => !f.IsLiteral && !f.IsInitOnly))
                f.SetValue(null, f.FieldType.IsValueType ? Activator.CreateInstance(f.FieldType) : null);
            app.TypeInitializer?.Invoke(null, null);
            foreach (var f in typeof(Ticker).GetFields(BindingFlags.Static | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(Ticker)))
                f.SetValue(null, null);
            last?.Dispose(); // a test that failed before disposing its phone
            return last = PhoneHost.Start(Url);
        }

        /// <summary>The server's state (users, their SMS codes, requests).</summary>
        public ZalnoZo.Server.Store Store => Server.Services.GetRequiredService<ZalnoZo.Server.Store>();

        /// <summary>A new phone (or the given one, on the gateway form) signed in as a user would, from the gateway form to the tabs:
        /// this device validated by the SMS code the server sent (read from its Store), the privacy notice accepted when asked.</summary>
        public Task<PhoneHost> SignInAsync(string login, string password, PhoneHost on = null) => Task.Run(() =>
        {
            var phone = on ?? Phone();
            try
            {
                phone.WaitFor("field username");
                phone.Do($"type username {login}");
                phone.Do($"type password {password}");
                var screen = phone.Do("tap Connexion");
                for (int i = 0; i < 4 && screen.Contains("ConfidentialitePage"); i++)
                    screen = phone.Do("tap txtSuivant");
                for (int i = 0; i < 100 && !screen.Contains("tab: Apps") && !screen.Contains("popup ValidationSMSPopUp"); i++)
                { Thread.Sleep(100); screen = phone.Screen(); }
                if (screen.Contains("popup ValidationSMSPopUp"))
                {
                    phone.Do($"type txtSMS {SmsCode(login, "ValidationMachine:")}");
                    phone.Do("tap BtnConfirmer");
                }
                phone.WaitFor("tab: Apps");
                return phone;
            }
            catch { phone.Dispose(); throw; }
        });

        /// <summary>A new phone signed in, on a service opened from its space (tile or tab), waiting for the service's screen when waitFor is given.</summary>
        public async Task<PhoneHost> OpenAsync(string login, string password, string space, string row, string waitFor)
        {
            var phone = await SignInAsync(login, password);
            try
            {
                phone.Do("tap " + space);
                phone.WaitFor(row);
                phone.Do("row " + row);
                if (waitFor != null) phone.WaitFor(waitFor);
                return phone;
            }
            catch { phone.Dispose(); throw; }
        }

        /// <summary>The last SMS code the server sent to a user for a purpose (e.g. "ValidationMachine:", "ChangePassword").</summary>
        public string SmsCode(string login, string purpose) =>
            Store.User(login).Codes.Where(c => c.Key.StartsWith(purpose)).Select(c => c.Value).FirstOrDefault();

        public void Dispose() => Server.StopAsync().GetAwaiter().GetResult();
    }

    [CollectionDefinition("app")]
    public class AppCollection : ICollectionFixture<AppFixture> { }
}
