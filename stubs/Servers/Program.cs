// Runs the local servers on their own: dotnet run --project stubs/Servers [-- port]
using System;
using System.Threading.Tasks;

namespace Servers
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 0;
            await using var servers = await LocalServers.StartAsync(port);
            Console.WriteLine(servers.BaseUrl);
            await Task.Delay(System.Threading.Timeout.Infinite);
        }
    }
}
