/*
 * On the server, forwards each Burnable state change to other peers by RPC. On the receiving side,
 * it sets the same state on the local Burnable.
 */
using UnityEngine;

public class NetworkBurnable : MonoBehaviour {
    public Burnable burnable;

    private bool isServer;

    void Awake() {
        if(burnable == null) {
            burnable = GetComponent< Burnable >();
        }

        // Read once in Awake. OnEnable and OnDisable subscribe only when it is true, so clients do
        // not forward their own state changes.
        isServer = Network.isServer;
    }

    void OnEnable() {
        if (isServer) {
            burnable.OnNormalized += OnNormalized;
            burnable.OnBurning    += OnBurning;
            burnable.OnBurned     += OnBurned;
        }
    }

    void OnDisable() {
        if(isServer) {
            burnable.OnNormalized -= OnNormalized;
            burnable.OnBurning    -= OnBurning;
            burnable.OnBurned     -= OnBurned;
        }
    }

    private void OnNormalized(Burnable burnableData) {
        GetComponent< NetworkView >().RPC("ReceiveNormalized", RPCMode.Others);
    }

    private void OnBurning(Burnable burnableData) {
        GetComponent< NetworkView >().RPC("ReceiveBurning", RPCMode.Others);
    }

    private void OnBurned(Burnable burnableData) {
        GetComponent< NetworkView >().RPC("ReceiveBurned", RPCMode.Others);
    }

    [RPC]
    private void ReceiveNormalized() {
        burnable.CurrentState = Burnable.State.Normal;
    }

    [RPC]
    private void ReceiveBurning() {
        burnable.CurrentState = Burnable.State.Burning;
    }

    [RPC]
    private void ReceiveBurned() {
        burnable.CurrentState = Burnable.State.Burned;
    }
}
