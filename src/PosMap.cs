/// <summary>
/// Where a hero stands (HeroValue.is_on): BACKUP is a hero in reserve, in no lineup (is_on 1 is the
/// lineup).
/// </summary>
public enum PosMap
{
    BACKUP = 0,
}
