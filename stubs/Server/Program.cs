// Stands in for the company's backend and its sign-in gateway: builds and runs the server.
using System.Reflection;

namespace ZalnoZo.Server
{
    public static class ServerApp
    {
        /// <summary>Args like "--urls http://127.0.0.1:0" and "--data path/to/data.json". The host is always 127.0.0.1.</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(args);
            var urls = (builder.Configuration["urls"] ?? "http://127.0.0.1:5080").Split(';', StringSplitOptions.RemoveEmptyEntries)
                .Select(u => new UriBuilder(u) { Host = "127.0.0.1" }.Uri.GetLeftPart(UriPartial.Authority));
            builder.WebHost.UseUrls(urls.ToArray());
            var store = new Store(builder.Configuration["data"] ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
            builder.Services.AddSingleton(store);
            builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
            var app = builder.Build();
            app.Use(async (ctx, next) => { await next(); Console.WriteLine($"[HTTP] {ctx.Request.Method} {ctx.Request.Path}{ctx.Request.QueryString} -> {ctx.Response.StatusCode}"); });
            // Every area is a static class of ZalnoZo.Server.Endpoints with "public static void Map(WebApplication app, Store store)".
            foreach (var t in typeof(ServerApp).Assembly.GetTypes().Where(t => t.Namespace == "ZalnoZo.Server.Endpoints").OrderBy(t => t.Name))
                t.GetMethod("Map", BindingFlags.Public | BindingFlags.Static, new[] { typeof(WebApplication), typeof(Store) })?.Invoke(null, new object[] { app, store });
            app.MapFallback((HttpContext ctx) => Api.Fail($"Service introuvable : {ctx.Request.Path}", null, 404));
            return app;
        }
    }

    public static class Program
    {
        public static void Main(string[] args) => ServerApp.Build(args).Run();
    }
}
