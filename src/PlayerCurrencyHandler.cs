/*
 * Creates the PlayerCurrency object from a prefab when asked and exposes its component. In Start
 * it raises OnPlayerCurrencyInitialized with the new object. InitializePlayerCurrency and the
 * subscription must both come before this Start, or the event never fires.
 */
using UnityEngine;

/// <summary>
/// NetworkPlayerCurrencyHandler sends its RPCs through the NetworkView on this object.
/// </summary>
[RequireComponent(typeof(NetworkView))]
public class PlayerCurrencyHandler : MonoBehaviour {
    public GameObject playerCurrencyPrefab; 

    PlayerCurrency playerCurrency;
    GameObject playerCurrencyGO;

    public System.Action<GameObject> OnPlayerCurrencyInitialized;

    public PlayerCurrency PlayerCurrency {
        get {
            return playerCurrency;
        }
    }

    public void InitializePlayerCurrency() {
        playerCurrencyGO = (GameObject)Instantiate(playerCurrencyPrefab, Vector3.zero, Quaternion.identity);
        if (playerCurrencyGO != null) {
            // This stays null if the prefab has no PlayerCurrency component.
            playerCurrency = playerCurrencyGO.GetComponent<PlayerCurrency>();
        }
    }

    void Start() {
        if (OnPlayerCurrencyInitialized != null && playerCurrencyGO != null) {
            OnPlayerCurrencyInitialized(playerCurrencyGO); 
        }
    }
}
