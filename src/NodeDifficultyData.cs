/// <summary>
/// What the panel of one difficulty of a dungeon node shows (DungeonNodeDifficulty).
/// </summary>
public class NodeDifficultyData
{
    public int difficultyId;
    public int fightCount;
    public string getStarDesc;
    public bool isBeat;
    public bool isDisplay;
    public bool isOpen;
    public int silverNum;
    public int soulNum;
}
