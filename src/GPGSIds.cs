/*
 * Holds the achievement id strings for two platform services as compile-time constants, one class
 * for Google Play Games and one for Game Center. Both classes declare the same 35 member names in
 * the same order, so a caller can name one achievement the same way and choose the class by
 * platform. Because the members are const, their strings are copied into calling code when it is
 * compiled, so changing a value means rebuilding every assembly that reads it.
 */
using UnityEngine;

/// <summary>
/// Google Play Games achievement ids, held as opaque strings; nothing here parses or checks them,
/// so their correctness rests entirely on matching what the service expects.
/// </summary>
public static class GPGSIds {
	public const string achievement_sharing_is_caring = "<gpgs_achievement_sharing_is_caring_id>";
	public const string achievement_boom_headshot = "<gpgs_achievement_boom_headshot_id>";
	public const string achievement_catch_a_ride = "<gpgs_achievement_catch_a_ride_id>";
	/// <summary>
	/// Survivor, expert_survivor and master_survivor are separate members, as are the crasher and
	/// completionist tiers; the list is not grouped by family, so search by name rather than by
	/// position.
	/// </summary>
	public const string achievement_survivor = "<gpgs_achievement_survivor_id>";
	public const string achievement_expert_crasher = "<gpgs_achievement_expert_crasher_id>";
	public const string achievement_galactic_conqueror = "<gpgs_achievement_galactic_conqueror_id>";
	public const string achievement_expert_completionist = "<gpgs_achievement_expert_completionist_id>";
	public const string achievement_show_them_your_moves = "<gpgs_achievement_show_them_your_moves_id>";
	public const string achievement_friendship_is_magic = "<gpgs_achievement_friendship_is_magic_id>";
	public const string achievement_beginner_completionist = "<gpgs_achievement_beginner_completionist_id>";
	public const string achievement_just_a_flesh_wound = "<gpgs_achievement_just_a_flesh_wound_id>";
	public const string achievement_flawless_victory = "<gpgs_achievement_flawless_victory_id>";
	public const string achievement_skilled_crasher = "<gpgs_achievement_skilled_crasher_id>";
	public const string achievement_master_survivor = "<gpgs_achievement_master_survivor_id>";
	public const string achievement_abduction = "<gpgs_achievement_abduction_id>";
	public const string achievement_master_crasher = "<gpgs_achievement_master_crasher_id>";
	public const string achievement_you_spin_me_round = "<gpgs_achievement_you_spin_me_round_id>";
	/// <summary>
	/// Member order carries no meaning because each constant is read by name; a new achievement
	/// keeps the two classes parallel only if it gets a member of the same name in
	/// GameCenterAchievementIds too.
	/// </summary>
	public const string achievement_first_win = "<gpgs_achievement_first_win_id>";
	public const string achievement_first_contact = "<gpgs_achievement_first_contact_id>";
	public const string achievement_beginner_crasher = "<gpgs_achievement_beginner_crasher_id>";
	public const string achievement_dream_crusher = "<gpgs_achievement_dream_crusher_id>";
	public const string achievement_headhunter = "<gpgs_achievement_headhunter_id>";
	public const string achievement_skilled_completionist = "<gpgs_achievement_skilled_completionist_id>";
	public const string achievement_divine_retribution = "<gpgs_achievement_divine_retribution_id>";
	public const string achievement_collector = "<gpgs_achievement_collector_id>";
	public const string achievement_sniper = "<gpgs_achievement_sniper_id>";
	public const string achievement_bad_moon_rising = "<gpgs_achievement_bad_moon_rising_id>";
	public const string achievement_master_completionist = "<gpgs_achievement_master_completionist_id>";
	public const string achievement_expert_survivor = "<gpgs_achievement_expert_survivor_id>";
	public const string achievement_world_tour = "<gpgs_achievement_world_tour_id>";
	public const string achievement_christmas_savior = "<gpgs_achievement_christmas_savior_id>";
	public const string achievement_hot_potato = "<gpgs_achievement_hot_potato_id>";
	public const string achievement_winter_wonderland = "<gpgs_achievement_winter_wonderland_id>";
	public const string achievement_epic_fail = "<gpgs_achievement_epic_fail_id>";
	/// <summary>
	/// pumpkin_king closes the list; appending after it keeps the order shared with
	/// GameCenterAchievementIds, which also ends with pumpkin_king.
	/// </summary>
	public const string achievement_pumpkin_king = "<gpgs_achievement_pumpkin_king_id>";
}

/// <summary>
/// Game Center achievement ids under the same names as in GPGSIds; the string values differ from
/// the GPGSIds ones, so the two classes cannot stand in for each other.
/// </summary>
public static class GameCenterAchievementIds {
	/// <summary>
	/// The same opaque-string rule applies here: nothing in this code checks these values at build
	/// or run time.
	/// </summary>
	public const string achievement_sharing_is_caring = "<game_center_achievement_sharing_is_caring_id>";
	public const string achievement_boom_headshot = "<game_center_achievement_boom_headshot_id>";
	public const string achievement_catch_a_ride = "<game_center_achievement_catch_a_ride_id>";
	public const string achievement_survivor = "<game_center_achievement_survivor_id>";
	public const string achievement_expert_crasher = "<game_center_achievement_expert_crasher_id>";
	public const string achievement_galactic_conqueror = "<game_center_achievement_galactic_conqueror_id>";
	public const string achievement_expert_completionist = "<game_center_achievement_expert_completionist_id>";
	public const string achievement_show_them_your_moves = "<game_center_achievement_show_them_your_moves_id>";
	public const string achievement_friendship_is_magic = "<game_center_achievement_friendship_is_magic_id>";
	public const string achievement_beginner_completionist = "<game_center_achievement_beginner_completionist_id>";
	public const string achievement_just_a_flesh_wound = "<game_center_achievement_just_a_flesh_wound_id>";
	public const string achievement_flawless_victory = "<game_center_achievement_flawless_victory_id>";
	public const string achievement_skilled_crasher = "<game_center_achievement_skilled_crasher_id>";
	public const string achievement_master_survivor = "<game_center_achievement_master_survivor_id>";
	public const string achievement_abduction = "<game_center_achievement_abduction_id>";
	public const string achievement_master_crasher = "<game_center_achievement_master_crasher_id>";
	public const string achievement_you_spin_me_round = "<game_center_achievement_you_spin_me_round_id>";
	public const string achievement_first_win = "<game_center_achievement_first_win_id>";
	public const string achievement_first_contact = "<game_center_achievement_first_contact_id>";
	public const string achievement_beginner_crasher = "<game_center_achievement_beginner_crasher_id>";
	public const string achievement_dream_crusher = "<game_center_achievement_dream_crusher_id>";
	public const string achievement_headhunter = "<game_center_achievement_headhunter_id>";
	public const string achievement_skilled_completionist = "<game_center_achievement_skilled_completionist_id>";
	public const string achievement_divine_retribution = "<game_center_achievement_divine_retribution_id>";
	public const string achievement_collector = "<game_center_achievement_collector_id>";
	public const string achievement_sniper = "<game_center_achievement_sniper_id>";
	public const string achievement_bad_moon_rising = "<game_center_achievement_bad_moon_rising_id>";
	public const string achievement_master_completionist = "<game_center_achievement_master_completionist_id>";
	public const string achievement_expert_survivor = "<game_center_achievement_expert_survivor_id>";
	public const string achievement_world_tour = "<game_center_achievement_world_tour_id>";
	public const string achievement_christmas_savior = "<game_center_achievement_christmas_savior_id>";
	public const string achievement_hot_potato = "<game_center_achievement_hot_potato_id>";
	public const string achievement_winter_wonderland = "<game_center_achievement_winter_wonderland_id>";
	public const string achievement_epic_fail = "<game_center_achievement_epic_fail_id>";
	/// <summary>
	/// Ends with the same member as GPGSIds, so a side-by-side check of both lists lines up row for
	/// row, 35 entries each.
	/// </summary>
	public const string achievement_pumpkin_king = "<game_center_achievement_pumpkin_king_id>";
}
