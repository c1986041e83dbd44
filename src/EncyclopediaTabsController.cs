/// <summary>
/// The encyclopedia's tabs (cavemen, monsters, god abilities): the tab toggles work as the level
/// builder's, each toggle carrying a LevelBuilderTabToggleButtonController with its identifier.
/// </summary>
public class EncyclopediaTabsController : LevelBuilderTabsController
{
}
