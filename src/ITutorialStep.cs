/// <summary>
/// A tutorial step as its handler sees it; handlers tell steps apart by their type.
/// </summary>
public interface ITutorialStep
{
}
