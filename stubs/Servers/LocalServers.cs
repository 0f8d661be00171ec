// Stands in for every server the app calls (DESIGN.md §5): one loopback address serves them all.
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

namespace Servers
{
    public sealed class LocalServers : IAsyncDisposable
    {
        private readonly WebApplication _app;

        /// <summary>The base address, e.g. http://127.0.0.1:5123 (no trailing slash).</summary>
        public string BaseUrl { get; }

        private LocalServers(WebApplication app, string baseUrl)
        {
            _app = app;
            BaseUrl = baseUrl;
        }

        /// <summary>Starts the servers on 127.0.0.1; port 0 takes a free one.</summary>
        public static async Task<LocalServers> StartAsync(int port = 0)
        {
            var builder = WebApplication.CreateBuilder(new WebApplicationOptions { ContentRootPath = AppContext.BaseDirectory });
            builder.Logging.ClearProviders();
            builder.WebHost.UseUrls($"http://127.0.0.1:{port}");
            var app = builder.Build();
            DiscoverService.Map(app);
            Portal.Map(app);
            Messaging.Map(app);
            SignalRHub.Map(app);
            DownloadService.Map(app);
            LiveQuery.Map(app);
            MfStorage.Map(app);
            Pages.Map(app);
            Buyback.Map(app);
            await app.StartAsync();
            var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
            return new LocalServers(app, address.TrimEnd('/'));
        }

        public async ValueTask DisposeAsync()
        {
            await _app.StopAsync();
            await _app.DisposeAsync();
        }
    }
}
