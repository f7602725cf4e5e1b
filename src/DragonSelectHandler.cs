/// <summary>
/// The answer of the smelt picker: the mode it was opened with, the category (ItemMajorType, an int)
/// and the chosen items (an ArrayList).
/// </summary>
public delegate void DragonSelectHandler(string type, object sender, object data);
