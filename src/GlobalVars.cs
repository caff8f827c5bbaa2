public class GlobalVars
{
    public static class EventsClass
    {
        /// <summary>
        /// Raised when the game restarts.
        /// </summary>
        public static System.Action RestartGame;
    }
}
