/*
 * Variable that holds a uint player id, raises ValueChanged only when a different id is assigned,
 * and serializes the id through a bit stream.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path="Variables/PlayerId", VariableType=typeof(uint))]
public class SequenceVariable_PlayerId : Variable
{
    uint _value;

    public override object Value
    {
        get { return _value; }
        set
        {
            // The incoming object must be a boxed uint; assigning the same id again does nothing.
            uint val = (uint)value;
            if (_value != val)
            {
                _value = val;
                ValueChanged();
            }
        }
    }

    public override void Serialize(EB.BitStream bs)
    {
        bs.Serialize(ref _value);
    }
}
