namespace CalviLix.Json
{
    /// <summary>
    /// Which members are included when serializing to JSON
    /// </summary>
    public enum JsonSerType
    {
        PublicOnly,
        /// <summary>
        /// Private members are written too, so the JSON depends on internal field names.
        /// </summary>
        PrivateAndPublic
    }
}
