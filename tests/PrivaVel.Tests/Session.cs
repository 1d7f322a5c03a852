/*
 * Builds one end-to-end session: it starts the college API in-process, points the app's three REST
 * URL environment variables at it, and launches a Phone on a new temporary folder. Tests then send
 * text commands through Do, which returns the rendered screen, and read server state through
 * Store. Because environment variables and Console.Error are process-wide, test parallelization is
 * turned off for the whole assembly.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using CollegeApi;
using Device;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivaVel.Tests
{
    // The app as a person meets it: the API stand-in in-process on a free port, the phone on a fresh folder.
    public sealed class Session : IDisposable
    {
        readonly WebApplication api;

        public Session(bool online = true, Action<CollegeStore> arrange = null)
        {
            // Port 0 lets the OS pick a free port, which is then read back from api.Urls.
            api = Task.Run(() => CollegeApiHost.Start("http://127.0.0.1:0")).Result;
            Store = api.Services.GetRequiredService<CollegeStore>();
            // arrange runs before the phone launches, so seeded data is in place from the first
            // request.
            arrange?.Invoke(Store);
            var url = api.Urls.First();
            Environment.SetEnvironmentVariable("RESTURL1", url + "/medical");
            Environment.SetEnvironmentVariable("RESTURL2", url + "/nursing");
            Environment.SetEnvironmentVariable("RESTURL3", url + "/bed");
            // A Guid in the folder name keeps each session's phone files apart.
            Phone = new Phone(Path.Combine(Path.GetTempPath(), "privavel-test-" + Guid.NewGuid().ToString("N")));
            Phone.Online = online;
            Phone.Launch();
            Screen = Phone.Screen();
        }

        public Phone Phone { get; }
        public CollegeStore Store { get; }
        public College Medical => Store.Colleges["medical"];
        public string Screen { get; private set; }

        // Each command must find its target on the screen, and the app must not crash on it.
        public string Do(params string[] commands)
        {
            foreach (var command in commands)
            {
                var log = new StringWriter();
                var error = Console.Error;
                // Console.Error is redirected so that any unhandled exception text printed during
                // the command can be checked, and the finally block restores it even when Phone.Do
                // throws.
                Console.SetError(log);
                try
                {
                    Screen = Phone.Do(command);
                }
                finally
                {
                    Console.SetError(error);
                }
                // A screen starting with "! " means the command failed.
                Assert.False(Screen.StartsWith("! "), command + " failed:\n" + Screen);
                Assert.DoesNotContain("Unhandled exception", log.ToString());
            }
            return Screen;
        }

        // The college's server goes down; the phone keeps its network.
        public void ServerDown()
        {
            Task.Run(() => api.StopAsync()).Wait();
        }

        public string SignIn(string user, string campus = "MEDICAL")
        {
            // Every test user shares the password Pass@123.
            return Do("select " + campus, "type login id " + user, "type password Pass@123", "tap Login");
        }

        public void Dispose()
        {
            Phone.Online = true;
            // The API is stopped here even after ServerDown, and the phone folder is deleted
            // recursively.
            Task.Run(() => api.StopAsync()).Wait();
            Directory.Delete(Phone.Folder, true);
        }
    }
}
