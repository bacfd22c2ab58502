// The caller's part: registers the service as a Blazor app does and runs each job.
// Usage: dotnet run --project example -- SCORES_URL NAME (WEB_STUB=FOLDER answers from stubs/).
using System.ComponentModel.DataAnnotations;
using Blazored.LocalStorage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SmartLeagueApp.Domain;
using SmartLeagueApp.Services;
using SmartLeagueApp.Stubs;

var webStub = Environment.GetEnvironmentVariable("WEB_STUB");
var services = new ServiceCollection()
    .AddSingleton<IJSRuntime, LocalStorageStub>()
    .AddBlazoredLocalStorage()
    .AddScoped(sp => string.IsNullOrEmpty(webStub) ? new HttpClient() : new HttpClient(new WebStub(webStub)))
    .AddScoped<IUDiscDataService, UDiscDataService>()
    .BuildServiceProvider();
var dataService = services.GetRequiredService<IUDiscDataService>();

var round = await dataService.GetLeagueScores(args[0]);
Console.WriteLine($"Course: {round.Course}");

foreach (var player in (await dataService.GetHandicaps()).Players)
{
    Console.WriteLine($"{player.Name}: points {player.Points}, rounds {player.Rounds}, handicap {player.Handicap}");
}

var registration = new PlayerRegistration { Name = args[1] };
var errors = new List<ValidationResult>();
Console.WriteLine(Validator.TryValidateObject(registration, new ValidationContext(registration), errors, true)
    ? "valid"
    : string.Join(Environment.NewLine, errors.Select(e => e.ErrorMessage)));
