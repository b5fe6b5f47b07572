namespace Pflanzenbau.TinyIoC
{
    /// <summary>
    /// Resolution actions
    /// </summary>
    public enum NamedResolutionFailureActions
    {
        /// <summary>
        /// Falls back to the unnamed registration when the named one is missing.
        /// </summary>
        AttemptUnnamedResolution,
        /// <summary>
        /// Resolution fails when no registration with the given name exists.
        /// </summary>
        Fail
    }
    /// <summary>
    /// Resolution actions
    /// </summary>
    public enum UnregisteredResolutionActions
    {
        /// <summary>
        /// Attempt to resolve type, even if the type isn't registered.
        /// 
        /// Registered types/options will always take precedence.
        /// </summary>
        AttemptResolve,

        /// <summary>
        /// Fail resolution if type not explicitly registered
        /// </summary>
        Fail,

        /// <summary>
        /// Attempt to resolve unregistered type if requested type is generic
        /// and no registration exists for the specific generic parameters used.
        /// 
        /// Registered types/options will always take precedence.
        /// </summary>
        GenericsOnly
    }
}
