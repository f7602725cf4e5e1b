// The namespace Snake.Unity3D that some files import; none of the files brought in so far uses a type of it.
namespace Snake.Unity3D
{
}
