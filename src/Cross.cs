// The namespace Cross that some guild files import; none of them uses a type of it.
namespace Cross
{
}
