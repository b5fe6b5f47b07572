namespace BrabeTia;

/// What the app runs as; the host may change these before the app starts.
public static class We
{
    public static class Are
    {
        public static bool Android { get; set; } = true;
        public static bool iOS { get; set; }
        public static bool Mobile { get; set; } = true;
        /// A store build (as opposed to an in-house build).
        public static bool AppStore { get; set; }
    }
}
