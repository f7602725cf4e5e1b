/// <summary>
/// The special reward of one demon-tower floor, built from the XmlTower table (LockDemonTowerModel).
/// </summary>
public class TowerSpecialRewardData
{
    public int floor;
    public ItemValue[] itemValues;
}
