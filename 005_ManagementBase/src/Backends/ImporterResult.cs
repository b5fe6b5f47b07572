/*
 * Possible import outcomes; the two longer names are aliases of Success and NoUdate.
 */
namespace ManagementBase.Backends
{
    public enum ImporterResult
    {
        Error,
        Success,
        NoUdate,
        UnchangedContent = NoUdate,
        SuccessfullyUpdatedContent = Success
    }
}
