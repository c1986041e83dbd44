// The feature switches, by name: "1" or "true" turns a feature on.
public class EnableFeatures : GeneralGameConfig
{
	public void Add(string name, string enable)
	{
		this[name] = enable;
	}

	public bool IsEnabled(string name)
	{
		return ConfigRow.IsTrue(this[name]);
	}
}
