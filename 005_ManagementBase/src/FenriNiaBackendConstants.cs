/*
 * Updater ids; each one also names its updater's storage group, and the Planbuchungen id turns on
 * the empty-array shortcut.
 */
namespace ManagementBase
{
    public class FenriNiaBackendConstants
    {
        public const string KarteiUpdaterId = "Kartei";
        public const string StammdatenUpdaterId = "Stammdaten";
        public const string PlanbuchungsUpdaterId = "Planbuchungen";
        public const string SortenUpdaterId = "Sorten";
    }
}
