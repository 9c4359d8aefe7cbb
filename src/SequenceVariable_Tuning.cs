/*
 * Variable that reads a named public field of the Tuning singleton by reflection and returns it
 * converted to float.
 */
using BitStream = EB.BitStream;
using System;
using System.Reflection;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path="Variables/Tuning", VariableType=typeof(float))]
public class SequenceVariable_Tuning : Variable
{
	[Property(Hint="Tuning")] public string Name = string.Empty;

	FieldInfo _field = null;

	public override object Value
	{
		get
		{
			if( _field != null)
			{
				return Convert.ToSingle(_field.GetValue(Tuning.Instance));
			}
			return 0;
		}
		set
		{
		}
	}

	public override void Init()
	{
		base.Init ();
		// The field is resolved once, at Init; if it is not found, an error is logged and Value
		// returns 0 from then on.
		_field = typeof(Tuning).GetField(Name);
		if( _field == null)
		{
			EB.Debug.LogError("Failed to find tuning variable " + Name);
		}
	}
}
