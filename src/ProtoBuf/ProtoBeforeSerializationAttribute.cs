using System;

namespace ProtoBuf
{
	/// <summary>
	/// Indicates a method that should be treated as a callback prior to serialization. The method should have one of the following shapes:
	/// <c>void {name}()</c>
	/// <c>void {name}(System.Runtime.Serialization.StreamingContext)</c>
	/// </summary>
	[global::System.ComponentModel.ImmutableObject(true)]
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited=false)]
	public sealed class ProtoBeforeSerializationAttribute : Attribute {}
}
