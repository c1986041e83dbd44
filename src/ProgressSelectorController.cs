/*
 * Shows a progress indicator over a held tk2d UI item and sends OnProgressSelectorComplete once it
 * has been held long enough. ProgressButtonDown places the indicator at the item plus an offset
 * and activates it, Update accumulates held time and drives the material's _Cutoff, and
 * ProgressButtonUp hides it and resets the timer. On completion the message carries the held item,
 * and this whole GameObject is destroyed.
 */
using UnityEngine;

public class ProgressSelectorController : MonoBehaviour {
    public GameObject ProgressSelectorPrefab;
    public Vector3 ProgressSelectorOffset;
    public float SecondsToFillProgressSelector;

    private GameObject progressSelectorObject;
    private float progressSelectorTimeOnDown;
    private tk2dUIItem selectedButton;

    void Start() {
        progressSelectorObject = (GameObject)GameObject.Instantiate(ProgressSelectorPrefab);
        progressSelectorObject.SetActive(false);
        progressSelectorObject.transform.parent = transform;
    }

    void Update() {
        if (progressSelectorObject.activeInHierarchy && progressSelectorTimeOnDown <= SecondsToFillProgressSelector) {
            progressSelectorTimeOnDown += Time.deltaTime;
        } else if (progressSelectorObject.activeInHierarchy && progressSelectorTimeOnDown > SecondsToFillProgressSelector) {
            SendMessage("OnProgressSelectorComplete", selectedButton);
            progressSelectorObject.SetActive(false);
            Destroy(gameObject);
        }

        // Cutoff falls from 1.05 toward about 0.05 as held time grows; with
        // SecondsToFillProgressSelector 2 and 1 second held, 1.05 - 0.5 = 0.55.
        float progressCountdownValue = 1.05f - (progressSelectorTimeOnDown / SecondsToFillProgressSelector);
        progressSelectorObject.GetComponent<Renderer>().material.SetFloat("_Cutoff", progressCountdownValue);
        progressSelectorObject.transform.localScale = new Vector3(1f, 1f, 1f);
    }

    private void ProgressButtonDown(tk2dUIItem source) {
        selectedButton = source;
        progressSelectorObject.transform.position = source.gameObject.transform.position;
        progressSelectorObject.transform.position += ProgressSelectorOffset;
        progressSelectorObject.SetActive(true);
    }

    private void ProgressButtonUp(tk2dUIItem source) {
        selectedButton = null;
        progressSelectorObject.SetActive(false);
        progressSelectorTimeOnDown = 0f;
    }
}
