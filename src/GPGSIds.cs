/// <summary>
/// String constants naming seventeen achievement IDs and three leaderboard IDs (best combo, best
/// score and best distance), distinguished by their achievement_ or leaderboard_ prefix. Because
/// they are const, the compiler copies each value into every place that uses it. If a value
/// changes, any assembly that refers to it must be rebuilt, or it will keep the old string.
/// Declaration order has no effect, and nothing ties a name to its value other than the assignment
/// written here.
/// </summary>
public static class GPGSIds {
	public const string achievement_daredevil = "ACHIEVEMENT_DAREDEVIL_ID";
	public const string leaderboard_best_combo = "LEADERBOARD_BEST_COMBO_ID";
	public const string achievement_scout = "ACHIEVEMENT_SCOUT_ID";
	public const string achievement_explorer = "ACHIEVEMENT_EXPLORER_ID";
	public const string achievement_adrenaline_junkie = "ACHIEVEMENT_ADRENALINE_JUNKIE_ID";
	public const string achievement_survivalist = "ACHIEVEMENT_SURVIVALIST_ID";
	public const string achievement_human_flight = "ACHIEVEMENT_HUMAN_FLIGHT_ID";
	public const string leaderboard_best_score = "LEADERBOARD_BEST_SCORE_ID";
	public const string achievement_pro = "ACHIEVEMENT_PRO_ID";
	public const string leaderboard_best_distance = "LEADERBOARD_BEST_DISTANCE_ID";
	public const string achievement_unlock_paz = "ACHIEVEMENT_UNLOCK_PAZ_ID";
	public const string achievement_amateur = "ACHIEVEMENT_AMATEUR_ID";
	public const string achievement_traveler = "ACHIEVEMENT_TRAVELER_ID";
	public const string achievement_adventurer = "ACHIEVEMENT_ADVENTURER_ID";
	public const string achievement_master = "ACHIEVEMENT_MASTER_ID";
	public const string achievement_unlock_maya = "ACHIEVEMENT_UNLOCK_MAYA_ID";
	public const string achievement_unlock_tupa = "ACHIEVEMENT_UNLOCK_TUPA_ID";
	public const string achievement_unlock_felipe = "ACHIEVEMENT_UNLOCK_FELIPE_ID";
	public const string achievement_rookie = "ACHIEVEMENT_ROOKIE_ID";
	public const string achievement_unlock_izel = "ACHIEVEMENT_UNLOCK_IZEL_ID";
}
