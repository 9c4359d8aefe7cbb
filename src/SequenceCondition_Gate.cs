/*
 * Condition that acts as a gate: the Open and Close entries set or clear a flag, and each update
 * fires Out while the flag is set.
 */
using EB.Sequence;
using EB.Sequence.Runtime;

[MenuItem(Path = "Conditions/Gate")]
public class SequenceCondition_Gate : Condition
{
	[Property]
    public bool StartOpen;
	
	[Property]
	public bool CloseImmediate;
	
	[Trigger]
	public Trigger Out = new Trigger();
    private bool _isOpen = false;

    [Entry]
    public void Open()
    {
        _isOpen = true;
    }

    [Entry]
    public void Close()
    {
        _isOpen = false;
    }

    public override void Init()
    {
        // StartOpen only opens the gate; a false value does not close it here.
        if (StartOpen)
        {
            _isOpen = true;
        }
        base.Init();
    }

    public override bool Update()
    {
        if (_isOpen)
        {
            Out.Invoke();
			// With CloseImmediate, Out fires once per Open; otherwise it fires on every update
			// until Close is called.
			if (CloseImmediate)
			{
				_isOpen = false;
			}
        }

        return false;
    }
}
