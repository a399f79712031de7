/// <summary>
/// Exposes the name of the help file that belongs to the implementer.
/// </summary>
internal interface IHelpFile
{
    string HelpFile { get; }
}
