// Stand-in for EB.Sequence's editor attributes (node menu paths, properties, pins).
using System;

namespace EB.Sequence
{
	public enum Direction { In, Out }

	[AttributeUsage(AttributeTargets.Class)]
	public class MenuItemAttribute : Attribute
	{
		public string Path;
		public Type VariableType;
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class TriggerAttribute : Attribute
	{
		public string EditorName;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class EntryAttribute : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class VariableAttribute : Attribute
	{
		public Type ExpectedType;
		public Direction Direction;
	}
}

namespace EB.Sequence.Editor
{
	public static class EditorMarker
	{
	}
}

[AttributeUsage(AttributeTargets.Field | AttributeTargets.Method)]
public class PropertyAttribute : Attribute
{
	public Type MapTo;
	public string Hint;
	public string EditorName;
}
