/*
 * One leaderboard row; its nullable numbers let unreadable cells become null.
 */
namespace SmartLeagueApp.Domain;

public class PlayerStanding
{
    public string Name { get; set; }
    public int? Points { get; set; }
    public int? Rounds { get; set; }
    public int? Handicap { get; set; }
}
