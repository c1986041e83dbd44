/*
 * Serializable pair holding one encyclopedia entry's cave and its warrior.
 */
using UnityEngine;

[System.Serializable]
public class CavemanEncyclopediaData {
	public Cave cave;
	public Warrior warrior;
}
