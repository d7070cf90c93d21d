// This file is auto-generated. Please don't modify it!
using UnityEngine;

/// <summary>
/// String constants that name the achievements and the single leaderboard, so calling code refers
/// to them by identifier instead of typing the raw strings. Each value is const, so the compiler
/// copies it into every place that uses it. A changed value only takes effect in code that is
/// rebuilt afterwards. Order carries no meaning, because lookups go by constant name rather than by
/// position.
/// </summary>
public static class GPGSIds {
    /// <summary>
    /// Every achievement constant starts with achievement_ and keeps the same trailing marker
    /// comment as its neighbours, including the leaderboard entry below.
    /// </summary>
    public const string achievement_silver_collector = "ACHIEVEMENT_SILVER_COLLECTOR_ID"; // <GPGSID>
    public const string achievement_a_new_home = "ACHIEVEMENT_A_NEW_HOME_ID"; // <GPGSID>
    public const string achievement_thats_my_ninja_way = "ACHIEVEMENT_THATS_MY_NINJA_WAY_ID"; // <GPGSID>
    public const string achievement_my_vengeance_ends_now = "ACHIEVEMENT_MY_VENGEANCE_ENDS_NOW_ID"; // <GPGSID>
    public const string achievement_nerds_revenge = "ACHIEVEMENT_NERDS_REVENGE_ID"; // <GPGSID>
    public const string achievement_zombie_apocalypse = "ACHIEVEMENT_ZOMBIE_APOCALYPSE_ID"; // <GPGSID>
    public const string achievement_training_time = "ACHIEVEMENT_TRAINING_TIME_ID"; // <GPGSID>
    public const string achievement_put_on_your_jacket = "ACHIEVEMENT_PUT_ON_YOUR_JACKET_ID"; // <GPGSID>
    public const string achievement_planet_of_the_apes = "ACHIEVEMENT_PLANET_OF_THE_APES_ID"; // <GPGSID>
    public const string achievement_zombie_master = "ACHIEVEMENT_ZOMBIE_MASTER_ID"; // <GPGSID>
    public const string achievement_agent_57 = "ACHIEVEMENT_AGENT_57_ID"; // <GPGSID>
    /// <summary>
    /// The only leaderboard id in the class. The other twenty-six constants are all achievement
    /// ids.
    /// </summary>
    public const string leaderboard_high_score = "LEADERBOARD_HIGH_SCORE_ID"; // <GPGSID>
    public const string achievement_beyond_the_wall = "ACHIEVEMENT_BEYOND_THE_WALL_ID"; // <GPGSID>
    public const string achievement_say_my_name = "ACHIEVEMENT_SAY_MY_NAME_ID"; // <GPGSID>
    public const string achievement_bronze_collector = "ACHIEVEMENT_BRONZE_COLLECTOR_ID"; // <GPGSID>
    public const string achievement_over_the_moon = "ACHIEVEMENT_OVER_THE_MOON_ID"; // <GPGSID>
    public const string achievement_party_time = "ACHIEVEMENT_PARTY_TIME_ID"; // <GPGSID>
    public const string achievement_to_the_infinity_and_beyond = "ACHIEVEMENT_TO_THE_INFINITY_AND_BEYOND_ID"; // <GPGSID>
    public const string achievement_in_the_shadows = "ACHIEVEMENT_IN_THE_SHADOWS_ID"; // <GPGSID>
    public const string achievement_wheres_my_banana = "ACHIEVEMENT_WHERES_MY_BANANA_ID"; // <GPGSID>
    public const string achievement_she_just_wanna_dance = "ACHIEVEMENT_SHE_JUST_WANNA_DANCE_ID"; // <GPGSID>
    public const string achievement_gold_collector = "ACHIEVEMENT_GOLD_COLLECTOR_ID"; // <GPGSID>
    public const string achievement_100_degrees_below_zero = "ACHIEVEMENT_100_DEGREES_BELOW_ZERO_ID"; // <GPGSID>
    public const string achievement_final_frontier = "ACHIEVEMENT_FINAL_FRONTIER_ID"; // <GPGSID>
    public const string achievement_welcome_ricky = "ACHIEVEMENT_WELCOME_RICKY_ID"; // <GPGSID>
    public const string achievement_le_ninja = "ACHIEVEMENT_LE_NINJA_ID"; // <GPGSID>
    public const string achievement_you_know_nothing = "ACHIEVEMENT_YOU_KNOW_NOTHING_ID"; // <GPGSID>
}
