/*
 * Wraps NetworkView RPC calls with a send pause. While PauseRPCSend is true, each call is stored
 * as RPCData in a broadcast or targeted pending list instead of being sent. Clearing either pause
 * flag calls the matching pending handler. The NetworkView must sit on the same object.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent (typeof(NetworkView))]
public class RPCManager : MonoBehaviour {

    internal struct RPCData {

        public string name;
        public NetworkPlayer target;
        public RPCMode mode;
        public decimal timestamp;
        public object[] args;
    }

    private List<RPCData> pendingSendRPCBroadcast;
    private List<RPCData> pendingSendRPCTargeted;

    private List<RPCData> bufferedSendRPCBroadcast;
    private List<RPCData> bufferedSendRPCTargeted;

    private List<RPCData> pendingReceiveRPCBroadcast;
    private List<RPCData> pendingReceiveRPCTargeted;

    private bool pauseRPCReceive;
    public bool PauseRPCReceive {
        get {
            return pauseRPCReceive;
        }
        set {
            // Acts only on a real change, so the pending handler runs once per true-to-false
            // switch, not on every assignment of false.
            if (pauseRPCReceive != value) {
                pauseRPCReceive = value;
                if (!pauseRPCReceive) {
                    ReceivePendingRPC ();
                }
            }
        }
    }

    private bool pauseRPCSend;
    public bool PauseRPCSend {
        get {
            return pauseRPCSend;
        }
        set {
            if (pauseRPCSend != value) {
                pauseRPCSend = value;
                if (!pauseRPCSend) {
                    SendPendingRPC ();
                }
            }
        }
    }

    private double RPCIDCounter = 0.0;

    void Awake() {

        // Lists are built in Awake, so RPC calls made before Awake would find them null.
        pendingSendRPCBroadcast = new List<RPCData>();
        pendingSendRPCTargeted = new List<RPCData> ();

        bufferedSendRPCBroadcast = new List<RPCData>();
        bufferedSendRPCTargeted = new List<RPCData>();

        pendingReceiveRPCBroadcast = new List<RPCData> ();
        pendingReceiveRPCTargeted = new List<RPCData>();

    }

    void Update() {
    }
	
    public void RPC(string name, RPCMode mode, params object[] args) {
        if (pauseRPCSend) {
            
            RPCData data;
            data = new RPCData ();
            data.name = name;
            data.mode = mode;
            data.args = args;

            // Queued broadcast entries keep target and timestamp at their default values.
            pendingSendRPCBroadcast.Add (data);
        
        } else {
            // Broadcasts go through ReceiveRPC, carrying the real RPC name and the argument array
            // as its two parameters.
            GetComponent<NetworkView> ().RPC ("ReceiveRPC", mode, name, args);
        }
        
    }

    public void RPC(string name, NetworkPlayer target, params object[] args) {
        if (pauseRPCSend) {
            
            RPCData data;
            data = new RPCData ();
            data.name = name;
            data.target = target;
            data.args = args;

            pendingSendRPCTargeted.Add (data);

        } else {
            // Targeted calls invoke the named RPC directly rather than through ReceiveRPC.
            GetComponent<NetworkView> ().RPC (name, target, args);
        }
    }

    void ReceivePendingRPC() {

    }

    void SendPendingRPC() {

    }

    /// <summary>
    /// Marked as an RPC so NetworkView can call it by name; it is the receiving end of the
    /// broadcast form above.
    /// </summary>
    [RPC]
    void ReceiveRPC(string name, object[] args) {

    }
}
