/*
 * Gathers the string IDs used for a Google Play Games leaderboard and its achievements into
 * constants, so other code names each ID instead of repeating the text. As C# constants, the
 * values are copied into callers at compile time, so code in another assembly keeps an old value
 * until it is rebuilt.
 */
namespace bralelix
{

    public static class SocialFeature
    {

        //google play game leader board
        public const string leaderboard_top_player = "LEADERBOARD_ID_TOP_PLAYER";

        //google game achievements
        /// <summary>
        /// One ID per threshold: kills 20/50/70/100, with feet 1/3/5/10, foods 5/10/20/30, coins
        /// 20/50/100/200, meters 100/800/1800/2500; e.g. a 900-meter run passes both 100 and 800.
        /// </summary>
        public const string achievement_kill_5_enemies_with_feet = "ACHIEVEMENT_ID_KILL_5_ENEMIES_WITH_FEET";
        /// <summary>
        /// Entries are not listed in threshold order, so look a tier up by name rather than by its
        /// position in the list.
        /// </summary>
        public const string achievement_get_5_foods = "ACHIEVEMENT_ID_GET_5_FOODS";
        public const string achievement_kill_20_enemies = "ACHIEVEMENT_ID_KILL_20_ENEMIES";
        public const string achievement_kill_70_enemies = "ACHIEVEMENT_ID_KILL_70_ENEMIES";
        public const string achievement_kill_1_enemy_with_feet = "ACHIEVEMENT_ID_KILL_1_ENEMY_WITH_FEET";
        public const string achievement_get_10_foods = "ACHIEVEMENT_ID_GET_10_FOODS";
        public const string achievement_collect_200_coins = "ACHIEVEMENT_ID_COLLECT_200_COINS";
        /// <summary>
        /// A 2000-meter run reaches this tier and the two below it, but not the 2500-meter one.
        /// </summary>
        public const string achievement_run_1800_meters = "ACHIEVEMENT_ID_RUN_1800_METERS";
        public const string achievement_get_30_foods = "ACHIEVEMENT_ID_GET_30_FOODS";
        public const string achievement_run_100_meters = "ACHIEVEMENT_ID_RUN_100_METERS";
        public const string achievement_kill_10_enemies_with_feet = "ACHIEVEMENT_ID_KILL_10_ENEMIES_WITH_FEET";
        public const string achievement_get_20_foods = "ACHIEVEMENT_ID_GET_20_FOODS";
        public const string achievement_collect_20_coins = "ACHIEVEMENT_ID_COLLECT_20_COINS";
        public const string achievement_collect_100_coins = "ACHIEVEMENT_ID_COLLECT_100_COINS";
        public const string achievement_kill_50_enemies = "ACHIEVEMENT_ID_KILL_50_ENEMIES";
        public const string achievement_collect_50_coins = "ACHIEVEMENT_ID_COLLECT_50_COINS";
        public const string achievement_kill_100_enemies = "ACHIEVEMENT_ID_KILL_100_ENEMIES";
        /// <summary>
        /// The one achievement here whose name carries no count threshold.
        /// </summary>
        public const string achievement_take_poopoo_home = "ACHIEVEMENT_ID_TAKE_POOPOO_HOME";
        public const string achievement_run_2500_meters = "ACHIEVEMENT_ID_RUN_2500_METERS";
        /// <summary>
        /// Sits between the 1- and 5-kill feet tiers.
        /// </summary>
        public const string achievement_kill_3_enemies_with_feet = "ACHIEVEMENT_ID_KILL_3_ENEMIES_WITH_FEET";
        public const string achievement_run_800_meters = "ACHIEVEMENT_ID_RUN_800_METERS";

    }


}
