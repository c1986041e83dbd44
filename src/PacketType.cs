// Kinds of packet built by PacketWriter. The other senders pass their kind as a plain number: 1 monster
// spawns, 3 monster state, 4 item abilities, 5 bone barricades, 6 wave indicators.
public enum PacketType
{
	GodAbilityCast = 2
}
