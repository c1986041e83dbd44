using UnityEngine;

public class ConnectedPlayersAvatarController : MonoBehaviour {

    /// <summary>
    /// Set by ConnectedPlayersController when it fills the avatar slots.
    /// </summary>
    public PlayerInfo player;

    public GameObject GlowSpriteGO;

    void Start() {
    }
    
    // Update is called once per frame
    void Update()
    {
        
    }
}
