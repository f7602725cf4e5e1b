using System.Collections.Generic;

/// <summary>
/// The player's own data, read by most screens. Other models notify "UpdateUserAfter" on it
/// after they change the user.
/// </summary>
public class GlobalModel : Model
{
    public UserValue User;

    public static UserValue GetUser()
    {
        return ModelManager.GetModel<GlobalModel>().User;
    }

    /// <summary>
    /// Fills User from the playerVO of the enter reply (an ASObject of UserValue's fields).
    /// </summary>
    public void InitUser(object data)
    {
        User = ObjectHelper.Get<UserValue>(data);
    }

    // navigation checks (NavigationHelper): the player's tactics and collections
    public List<TacticsValue> Tactics = new List<TacticsValue>();
    public List<DaoHengHeroValue> DaohengHeroes = new List<DaoHengHeroValue>();
    public List<CollectInfoVO> EquipCollect = new List<CollectInfoVO>();
    public List<CollectInfoVO> TreasuresCollect = new List<CollectInfoVO>();

    /// <summary>
    /// The owned tactics of the formation (its XmlFormation id), or null.
    /// </summary>
    public TacticsValue GetTacticsByID(int formationId)
    {
        return Tactics.Find(tactics => tactics.fid == formationId);
    }
}
