/*
 * A debug overlay that writes CPU and RAM figures, to two decimal places, into text meshes every
 * frame. Awake destroys the whole object in non-debug builds.
 */
using UnityEngine;

public class PerformanceDisplayScript : MonoBehaviour {
    public tk2dTextMesh CPULabel;
    public tk2dTextMesh RAMLabel;

	void Start () {

	}
	
	void Update () {
        float cpu = CpuUsage.GetCpuUsage();
        string formattedCPU = string.Format("{0:F2}", cpu);
        CPULabel.text = "CPU:" + formattedCPU;
        // tk2d text meshes only rebuild with the new text once Commit is called.
        CPULabel.Commit();
        
        // The value is divided by 1024 twice, so 52428800 shows as "RAM:50.00".
        float ram = (RamUsage.GetMemoryUsage()/1024f)/1024f;
        string formattedRAM = string.Format("{0:F2}", ram);
        RAMLabel.text = "RAM:" + formattedRAM;
        RAMLabel.Commit();
	}

    void Awake() {
        if(!DLogger.isDebugBuild) {
            Destroy(gameObject);
        }
    }
}
