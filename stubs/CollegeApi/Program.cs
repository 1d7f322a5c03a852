// Stand-in for the college group's REST API that PrivaVel's MockDataStore calls: starts it where --urls says.
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;

var urls = new ConfigurationBuilder().AddCommandLine(args).Build()["urls"] ?? "http://127.0.0.1:5080";
CollegeApi.CollegeApiHost.Start(urls).WaitForShutdown();
