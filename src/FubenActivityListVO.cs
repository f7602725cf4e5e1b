/// <summary>
/// Pairs one activity dungeon's dungeon_id with its proc value.
/// </summary>
public class FubenActivityListVO
{
    public int dungeon_id;
    public int proc;
}
