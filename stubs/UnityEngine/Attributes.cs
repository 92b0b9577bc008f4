// Stand-in for the Unity 4 script attributes (SerializeField, Range, RequireComponent, ...) and the SocialPlatforms namespace.
using System;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class RangeAttribute : Attribute
	{
		/// <summary>
		/// Drops min and max, unlike Unity, whose RangeAttribute keeps them as public fields.
		/// </summary>
		public RangeAttribute(float min, float max) { }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0;

		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser { }
}
