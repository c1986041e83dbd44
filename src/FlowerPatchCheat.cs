// The PlayerPrefs key of the flower patch cheat: while it is set to 0, collected flower patches
// grow back at every scene load.
public static class FlowerPatchCheat
{
	public const string FlowerPatchCheatKey = "FlowerPatchCheat";
}
