/// <summary>
/// The categories of things the player owns, as the smelt picker lists them: backup equipment,
/// treasures and backup heroes.
/// </summary>
public enum ItemMajorType
{
    MT_BACKUP = 1,
    MT_TREASURE = 2,
    MT_HERO_BACKUP = 3,
}
