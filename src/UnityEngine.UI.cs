// The namespace LootSpawner imports (using UnityEngine.UI;); nothing from it is used.
namespace UnityEngine.UI
{
}
