/*
 * Pairs a description text with the language code it is written in.
 */
namespace BetfairAPI.MarketMapper
{
    public interface ITextDescription
    {
        string LanguageCode { get; set; }
        string Description { get; set; }
    }
}
