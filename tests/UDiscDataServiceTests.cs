using System.ComponentModel.DataAnnotations;
using Blazored.LocalStorage;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.JSInterop;
using SmartLeagueApp.Domain;
using SmartLeagueApp.Services;
using SmartLeagueApp.Stubs;
using Xunit;

public class UDiscDataServiceTests
{
    private const string ScoresUrl = "https://udisc.com/leagues/l/schedule/r/scores";
    private const string SheetPath = "docs.google.com/spreadsheets/d/SPREADSHEET_ID/gviz/tq";
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own empty folder and no
    /// page is present until a test writes it.
    /// </summary>
    private readonly string _root = Directory.CreateTempSubdirectory().FullName;
    private readonly ServiceProvider _services;

    public UDiscDataServiceTests()
    {
        // A singleton runtime keeps stored items for the life of this provider, so the cache
        // survives between service calls within one test.
        _services = new ServiceCollection()
            .AddSingleton<IJSRuntime, LocalStorageStub>()
            .AddBlazoredLocalStorage()
            .AddScoped(sp => new HttpClient(new WebStub(_root)))
            .AddScoped<IUDiscDataService, UDiscDataService>()
            .BuildServiceProvider();
    }

    private IUDiscDataService Service => _services.GetRequiredService<IUDiscDataService>();

    /// <summary>
    /// Tests write each page under its URL without the scheme.
    /// </summary>
    private void Write(string path, string text)
    {
        var file = Path.Combine(_root, path);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, text);
    }

    [Fact]
    public async Task GetLeagueScores_ReadsFirstCourseLink()
    {
        // The /players link is skipped, only the first course link counts, and the surrounding
        // whitespace and newline are trimmed.
        Write("udisc.com/leagues/l/schedule/r/scores",
            "<a href=\"/players\">P</a><a href=\"/courses/oak\">\n  Oak Park </a><a href=\"/courses/elm\">Elm</a>");
        Assert.Equal("Oak Park", (await Service.GetLeagueScores(ScoresUrl)).Course);

        Write("udisc.com/leagues/l/schedule/r/scores", "<a href=\"/players\">P</a>");
        Assert.Null((await Service.GetLeagueScores(ScoresUrl)).Course);
    }

    [Fact]
    public async Task GetLeagueScores_MissingPageThrowsNamingUrl()
    {
        // Nothing is written, so the fetch fails and the message must match the service's text
        // exactly.
        var error = await Assert.ThrowsAsync<Exception>(() => Service.GetLeagueScores(ScoresUrl));
        Assert.Equal("error retreiving " + ScoresUrl, error.Message);
    }

    [Fact]
    public async Task GetHandicaps_ParsesSheet()
    {
        // Bo has an empty and a non-numeric cell, and Di's row is short; both give null numbers.
        Write(SheetPath, "\"Name\",\"Points\",\"Rounds\"\n\"Ann\",\"12\",\"3\"\n\"Bo\",\"\",\"x\"\n\"Di\"\n");
        var players = (await Service.GetHandicaps()).Players;

        Assert.Equal(new[] { "Ann", "Bo", "Di" }, players.Select(p => p.Name));
        Assert.Equal((12, 3, 0), (players[0].Points.Value, players[0].Rounds.Value, players[0].Handicap.Value));
        Assert.Null(players[1].Points);
        Assert.Null(players[1].Rounds);
        Assert.Null(players[2].Points);
    }

    [Fact]
    public async Task GetHandicaps_CachesUntilExpiry()
    {
        Write(SheetPath, "\"Name\",\"Points\",\"Rounds\"\n\"Ann\",\"1\",\"1\"");
        await Service.GetHandicaps();
        // The cached result hides this newer sheet.
        Write(SheetPath, "\"Name\",\"Points\",\"Rounds\"\n\"Cy\",\"2\",\"2\"");
        Assert.Equal("Ann", (await Service.GetHandicaps()).Players.Single().Name);

        var storage = _services.GetRequiredService<ILocalStorageService>();
        // The key must match the service's; an expiry in the past forces a fresh fetch.
        await storage.SetItemAsync("Leaderboard-Expiry", DateTime.Now.AddSeconds(-1));
        Assert.Equal("Cy", (await Service.GetHandicaps()).Players.Single().Name);
    }

    [Theory]
    [InlineData(null, 1)]
    [InlineData("", 1)]
    [InlineData("Ann", 0)]
    public void PlayerRegistration_RequiresOnlyName(string name, int errorCount)
    {
        var registration = new PlayerRegistration { Name = name };
        var errors = new List<ValidationResult>();
        // Required rejects empty strings by default, so "" counts like null.
        Validator.TryValidateObject(registration, new ValidationContext(registration), errors, true);

        Assert.Equal(errorCount, errors.Count);
        Assert.All(errors, e => Assert.Equal(new[] { "Name" }, e.MemberNames));
    }
}
