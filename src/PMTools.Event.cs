// The namespace PMTools.Event that some tactics files import; none of them uses a type of it.
namespace PMTools.Event
{
}
