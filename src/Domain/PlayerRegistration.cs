/*
 * Holds one player's sign-up details; only Name is marked required for validation.
 */
using System.ComponentModel.DataAnnotations;

namespace SmartLeagueApp.Domain;

public class PlayerRegistration
{
    [Required]
    public string Name { get;set; }
    public string Pdga{ get; set; }
    public int? Handicap { get; set; }
    public int? Tag { get; set; }
}
