// The namespace ModuleUtil: BecomeStrongModel imports it and uses none of its types, so it holds none.
namespace ModuleUtil
{
}
