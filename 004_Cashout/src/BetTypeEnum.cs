/*
 * The two sides a cashout bet can take: backing or laying.
 */
namespace Cashout
{
    public enum BetTypeEnum
    {
        Back, Lay
    }
}
