/// <summary>
/// Notifies an implementer when a repair controller enters or leaves its range.
/// </summary>
public interface IRepairer
{
  void OnRepairControllerInRange(RepairController repairController);
  void OnRepairControllerExitRange(RepairController repairController);
}
