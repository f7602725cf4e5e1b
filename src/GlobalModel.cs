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
}
