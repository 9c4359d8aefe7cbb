/*
 * Variable that exposes a part category, picked in the editor as CharacterDB.Category, as a float;
 * setting it truncates the float back to an int.
 */
using UnityEngine;
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Variables/Part Type", VariableType = typeof(float))]
public class SequenceVariable_PartType : Variable
{
    [Property(MapTo = typeof(CharacterDB.Category))]
        public int _partCategory = 0;

    public override object Value
    {
        get
        {
            return (float)_partCategory;
        }
        set
        {
            _partCategory = (int)(float)value;
        }
    }
}
