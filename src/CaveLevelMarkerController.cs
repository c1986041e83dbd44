/*
 * Shows one marker object under this object for a cave level from 1 to 5 and replaces the marker
 * that was shown before.
 */
using UnityEngine;

/// <summary>
/// Responsible for toggling depending on what level a cave is activated.
/// </summary>
public class CaveLevelMarkerController : MonoBehaviour
{
    /// <summary>
    /// Holds the marker this component created last, so the next call can remove it.
    /// </summary>
    private GameObject currentLevelMarker;

    public GameObject level1Prefab;
    public GameObject level2Prefab;
    public GameObject level3Prefab;
    public GameObject level4Prefab;
    public GameObject level5Prefab;
    public Vector3 markerPosition;

	public void Setlevel(int level)
    {
        // Each case from 1 to 5 destroys the current marker, instantiates the matching prefab,
        // parents it to this transform and places it at markerPosition in local space. Any other
        // level leaves the current marker untouched.
        switch (level)
        {
            case 1:
                if (currentLevelMarker != null)
                {
                    // Destroy takes effect at the end of the frame, so the old and new markers
                    // both exist until then.
                    Destroy(currentLevelMarker);
                }
                currentLevelMarker = Instantiate(level1Prefab) as GameObject;
                // The parent is set before the local position, so markerPosition is measured from
                // this object rather than from the world origin.
                currentLevelMarker.transform.parent = transform;
                currentLevelMarker.transform.localPosition = markerPosition;
                break;
            case 2:
                if (currentLevelMarker != null)
                {
                    Destroy(currentLevelMarker);
                }
                currentLevelMarker = Instantiate(level2Prefab) as GameObject;
                currentLevelMarker.transform.parent = transform;
                currentLevelMarker.transform.localPosition = markerPosition;
                break;
            case 3:
                if (currentLevelMarker != null)
                {
                    Destroy(currentLevelMarker);
                }
                currentLevelMarker = Instantiate(level3Prefab) as GameObject;
                currentLevelMarker.transform.parent = transform;
                currentLevelMarker.transform.localPosition = markerPosition;
                break;
            case 4:
                if (currentLevelMarker != null)
                {
                    Destroy(currentLevelMarker);
                }
                currentLevelMarker = Instantiate(level4Prefab) as GameObject;
                currentLevelMarker.transform.parent = transform;
                currentLevelMarker.transform.localPosition = markerPosition;
                break;
            case 5:
                if (currentLevelMarker != null)
                {
                    Destroy(currentLevelMarker);
                }
                currentLevelMarker = Instantiate(level5Prefab) as GameObject;
                currentLevelMarker.transform.parent = transform;
                currentLevelMarker.transform.localPosition = markerPosition;
                break;
            default:
                break;
        }
    }
}
