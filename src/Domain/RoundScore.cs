/*
 * Holds the result of reading a round page; Course can only be set inside this assembly.
 */
namespace SmartLeagueApp.Domain
{
    public class RoundScore
    {
        public string Course { get; internal set; }
    }
}
