/// <summary>
/// Pairs a repair rate with a repair interval; the parameterless constructor leaves both at zero.
/// </summary>
public class RepairData
{
    public float RepairRate;
    public float RepairInterval;

    public RepairData()
    {

    }

    public RepairData (float repairRate, float repairInterval)
    {
        RepairRate = repairRate;
        RepairInterval = repairInterval;
    }
}
