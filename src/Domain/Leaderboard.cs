/*
 * Wraps the list of player standings, which starts empty rather than null.
 */
namespace SmartLeagueApp.Domain;

public class Leaderboard
{
    public List<PlayerStanding> Players { get; set; } = new();
}
