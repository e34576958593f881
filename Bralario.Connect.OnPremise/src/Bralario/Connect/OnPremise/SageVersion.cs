/*
 * Lists the supported Sage versions as named constants numbered from zero in order.
 */
namespace Bralario.Connect.OnPremise
{
    public enum SageVersion
    {
        SV_24,
        SV_25,
        SV_26,
        SV_27,
        SV_28,
        SV_29
    }
}
