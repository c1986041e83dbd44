using UnityEngine;

// Makes up a lobby name when the player has none yet: an adjective and a cave-age creature.
public class RandomNameGenerator
{
	private static readonly string[] adjectives =
	{
		"Brave", "Mighty", "Sneaky", "Hairy", "Stony", "Wild", "Grumpy", "Swift", "Clever", "Fiery", "Muddy", "Loud"
	};

	private static readonly string[] creatures =
	{
		"Mammoth", "Caveman", "Sabertooth", "Raptor", "Dodo", "Bison", "Rhino", "Pterodactyl", "Sloth", "Boar", "Wolf", "Bear"
	};

	public string GetRandomName()
	{
		return adjectives[Random.Range(0, adjectives.Length)] + " " + creatures[Random.Range(0, creatures.Length)];
	}
}
