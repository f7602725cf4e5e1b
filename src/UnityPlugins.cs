/// <summary>
/// The namespace of the channel SDK plugins. Five bridges import it; nothing in src uses a type from it.
/// </summary>
namespace UnityPlugins
{
}
