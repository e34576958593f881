namespace Bralario.Infrastructure
{
    /// <summary>
    /// Ids of fixed choices in pick lists.
    /// </summary>
    public static class WellKnownID
    {
        public static class ActiveStatus
        {
            public const long False = 0;
            public const long True = 1;
        }
    }
}
