/// <summary>
/// A boss's half-length picture, drawn as a hero's (the bosses are rows of XmlHero).
/// </summary>
public class UIBossHalfBodyRender : UIHeroHalfBodyRender
{
}
