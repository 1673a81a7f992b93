/*
 * Static auto-properties give the whole process one shared set of these values.
 */
namespace miravel.consts
{
    internal class GameState
    {
        public static bool IsStarted { get; set; }

        public static bool checkBoxBlance { get; set; }

        public static bool checkBoxUpLevelTask { get; set; }

        /// <summary>
        /// Null until first assigned.
        /// </summary>
        public static string dhm { get; set; }
    }
}
