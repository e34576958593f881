/*
 * The eight Australian states and territories, numbered 0 to 7 in alphabetical order.
 */
namespace Bralario.Data.Xero_Net.Models
{
    public enum XeroState
    {        
        AustralianCapitalTerritory = 0,
        NewSouthWales = 1,
        NorthernTerritory = 2,
        Queensland = 3,
        SouthAustralia = 4,
        Tasmania = 5,
        Victoria = 6,
        WesternAustralia = 7
    }
}
