namespace Bralario.Infrastructure.Concrete
{
    /// <summary>
    /// Which records a list shows by their active flag.
    /// </summary>
    public enum ActiveFilter
    {
        InActive,
        Active,
        All
    }
}
