// Stand-in for the Unity engine: the text display's hooks (what a component shows, what takes typed text).
namespace UnityEngine
{
	/// <summary>A component that has something to print in the player's <c>show</c> tree.</summary>
	public interface IShowable
	{
		string Show();
	}

	/// <summary>A component that takes the text of the player's <c>type</c> command.</summary>
	public interface ITypeable
	{
		void Type(string text);
	}
}
