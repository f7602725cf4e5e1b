// The namespace Snake.Unity3D that some files import; none of them uses a type of it.
namespace Snake.Unity3D
{
}
