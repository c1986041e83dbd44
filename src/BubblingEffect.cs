/*
 * Shows a repeating cycle of bubbles. After BubbleResetInterval it spawns one bubble per entry of
 * BubbleLocationsAndScales, spaced by BubbleShowInterval. Once as many bursts have been reported
 * as there are entries, it starts the cycle again. Burst bubbles are deactivated into a pool and
 * reused. spawnCount indexes the next entry, and popCount counts bursts in the current cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class BubblingEffect : MonoBehaviour {

    public GameObject BubblePrefab;

    public Dictionary<Vector3, float> BubbleLocationsAndScales = new Dictionary<Vector3, float>();
    public float BubbleResetInterval = 1.0f;
    public float BubbleShowInterval = 0.2f;
    public float BubblePopTime = 1.0f;

    private int spawnCount = 0;
    private int popCount = 0;
    private List<GameObject> bubbleInstances = new List<GameObject>();

    void Awake () {
    }

    void OnEnable () {
    }

    void OnDisable () {
    }

    void Start () {
        StartCoroutine (coSpawnBubble (BubbleResetInterval));
    }

    private IEnumerator coSpawnBubble(float interval) {
        yield return new WaitForSeconds (interval);

        // The coroutine reschedules itself until every entry has spawned. With an empty dictionary
        // it does nothing and no cycle follows. Example: three entries, a reset interval of 1 s
        // and a show interval of 0.2 s give spawns at about 1.0, 1.2 and 1.4 s.
        if (spawnCount < BubbleLocationsAndScales.Count) {
            Vector3 location = BubbleLocationsAndScales.Keys.ToList()[spawnCount];
            float toScale = BubbleLocationsAndScales [location];

            GameObject bubbleInstance = GetBubbleInstance();
            // Only fresh instances have no parent; pooled ones keep theirs. The sorting order is
            // copied from this object's tk2dSprite.
            if (bubbleInstance.transform.parent == null) {
                bubbleInstance.transform.parent = gameObject.transform;
                bubbleInstance.GetComponent<tk2dSprite> ().SortingOrder = gameObject.GetComponent<tk2dSprite> ().SortingOrder;
            }
            bubbleInstance.transform.localPosition = location;
            BubbleBurst burstInstance = bubbleInstance.GetComponent<BubbleBurst> ();
            burstInstance.Reset ();
            burstInstance.DidBurst = BubbleDidBurst;
            burstInstance.Burst(toScale, BubblePopTime);

            spawnCount++;
            StartCoroutine (coSpawnBubble (BubbleShowInterval));
        }
    }

    private GameObject GetBubbleInstance() {
        if (bubbleInstances.Count > 0) {
            GameObject freeInstance = bubbleInstances[0];
            bubbleInstances.RemoveAt(0);
            freeInstance.SetActive(true);

            return freeInstance;
        }

        GameObject newInstance = GameObject.Instantiate (BubblePrefab) as GameObject;
        return newInstance;
    }

    private void BubbleDidBurst(GameObject bubble) {
        popCount ++;
        if (bubbleInstances.Contains (bubble) == false) {
            bubble.GetComponent<BubbleBurst> ().DidBurst = null;
            bubble.SetActive (false);
            bubbleInstances.Add (bubble);
        }

        if (popCount == BubbleLocationsAndScales.Count) {
            popCount = 0;
            spawnCount = 0;
            StartCoroutine (coSpawnBubble (BubbleResetInterval));
        }
    }
}
