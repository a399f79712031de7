/*
 * Tags a node with a settable long ID and a read-only kind: main, group or country.
 */
namespace BetfairAPI.TxOdds.TxTypes
{
    public enum TagType
    {
        MAIN,
        GROUP,
        COUNTRY
    }

    public interface NodeTag
    {
        long Id { get; set; }
        TagType Type { get; }
    }
}
