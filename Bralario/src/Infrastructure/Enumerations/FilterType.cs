namespace ZalriRio.Synergy.Enumerations
{
    /// <summary>
    /// Entity type of the filter options a list always applies, which do not count as filter
    /// options the user can set.
    /// </summary>
    public enum FilterType
    {
        Hardcoded = -1
    }
}
