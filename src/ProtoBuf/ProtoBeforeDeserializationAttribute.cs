using System;

namespace ProtoBuf
{
	/// <summary>
	/// Indicates a method that should be treated as a callback prior to deserialization. The method should have one of the following shapes:
	/// void {name}()
	/// void {name}(System.Runtime.Serialization.StreamingContext)
	/// </summary>
    [global::System.ComponentModel.ImmutableObject(true)]
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = false)]
    public sealed class ProtoBeforeDeserializationAttribute : Attribute { }
}
