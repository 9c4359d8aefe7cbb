/// <summary>
/// The two currency kinds; choosing Hard selects the hard-currency texts.
/// </summary>
public enum CurrencyType
{
	Soft,
	Hard,
}
