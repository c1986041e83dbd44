/*
 * On the server, relays each form change from Transformable, immediate or delayed, to all peers as
 * buffered RPCs. Each receiver applies the form through Transformable with the extra flag set to
 * true.
 */
using UnityEngine;

public class NetworkTransformable : MonoBehaviour {
    Transformable transformable;

    bool isServer;

    void Awake() {
        transformable = GetComponent<Transformable>();

        isServer = Network.isServer;
        transformable.transformableOnRemote = Network.isClient;
    }

    void OnEnable() {
        if (isServer) {
            transformable.OnSetForm        += HandleOnSetForm;
            transformable.OnSetFormDelayed += HandleOnSetFormDelayed;
        }
    }

    void OnDisable() {
        if (isServer) {
            transformable.OnSetForm        -= HandleOnSetForm;
            transformable.OnSetFormDelayed -= HandleOnSetFormDelayed;
        }  
    }

    private void HandleOnSetForm(string formKey) {
        // AllBuffered also runs the RPC on the server itself and replays it for peers that join
        // later.
        GetComponent<NetworkView>().RPC("ReceiveOnSetForm", RPCMode.AllBuffered, formKey);
    }

    private void HandleOnSetFormDelayed(string formKey, float delay) {
        // The RPC name must match the method ReceiveOnSetFormDeleyed below exactly, spelling
        // included.
        GetComponent<NetworkView>().RPC("ReceiveOnSetFormDeleyed", RPCMode.AllBuffered, formKey, delay);   
    }

    private void HandleOnSetFormRevert(string formKey) {
        
    }


    [RPC]
    private void ReceiveOnSetForm(string formKey) {
        transformable.SetForm(formKey, true);
    }

    [RPC]
    private void ReceiveOnSetFormDeleyed(string formKey, float delay) {
        transformable.SetFormDelayed(formKey, delay, true);
    }
}
