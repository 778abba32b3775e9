// Stand-in for the provider's servers that the app talks to, in one program on 127.0.0.1.
// Settings (command line --Name=value, or environment PARENTSAPI_Name):
//   Urls (default http://127.0.0.1:5080; or Port alone), Seed (default seed.json beside the
//   program), TokenLifetimeSeconds (3600), MinimumAppVersion (none).
using System;
using System.IO;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.OData;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace ParentsApi
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Build(args).Run();
        }

        /// <summary>The program, built and not yet started (tests may start it in their own process).</summary>
        public static WebApplication Build(string[] args)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { Args = args, ContentRootPath = AppContext.BaseDirectory });
            builder.Configuration.AddEnvironmentVariables("PARENTSAPI_").AddCommandLine(args);
            var configuration = builder.Configuration;
            if (string.IsNullOrEmpty(configuration["Urls"]))
            {
                builder.WebHost.UseUrls($"http://127.0.0.1:{configuration["Port"] ?? "5080"}");
            }

            builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);

            var store = new Store(configuration["Seed"] ?? Path.Combine(AppContext.BaseDirectory, "seed.json"))
            {
                MinimumAppVersion = configuration["MinimumAppVersion"],
            };
            var gateway = new Gateway(store, TimeSpan.FromSeconds(configuration.GetValue("TokenLifetimeSeconds", 3600)));
            builder.Services.AddSingleton(store).AddSingleton(gateway);
            // The controllers' assemblies are named, so they are found also when another program (a test) hosts this one.
            builder.Services.AddControllers().AddApplicationPart(typeof(Program).Assembly).AddApplicationPart(typeof(Microsoft.AspNetCore.OData.Routing.Controllers.MetadataController).Assembly).AddOData(options => options.Select().Filter().Expand().OrderBy().Count().SetMaxTop(1000)
                .AddRouteComponents(ODataSets.RoutePrefix, ODataSets.Model()));

            var app = builder.Build();
            app.Use(async (context, next) =>
            {
                // Every answer carries the minimum app version when one is set.
                if (store.MinimumAppVersion != null)
                {
                    context.Response.Headers["X-MinimumAppVersion"] = store.MinimumAppVersion;
                }

                // The APIs answer only a bearer token that the gateway gave; it names the parent.
                var path = context.Request.Path;
                if (path.StartsWithSegments("/api") || path.StartsWithSegments("/" + ODataSets.RoutePrefix))
                {
                    var parent = gateway.Authenticate(context.Request.Headers.Authorization);
                    if (parent == null)
                    {
                        context.Response.StatusCode = StatusCodes.Status401Unauthorized;
                        context.Response.Headers.WWWAuthenticate = "Bearer";
                        return;
                    }

                    context.Items["parent"] = parent;
                }

                try
                {
                    await next();
                }
                catch (StatusException exception) when (!context.Response.HasStarted)
                {
                    context.Response.StatusCode = exception.StatusCode;
                    await context.Response.WriteAsync(exception.Message ?? string.Empty);
                }
            });

            app.MapControllers();
            app.MapApi(store);
            gateway.Map(app);
            return app;
        }
    }
}
