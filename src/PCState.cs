// The namespace DungeonModel imports (using PCState); nothing of it is used by src.
namespace PCState
{
}
