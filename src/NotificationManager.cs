using UnityEngine;

// The game's place for local notifications; the game schedules none, so it holds nothing yet.
public class NotificationManager : MonoBehaviour
{
}
