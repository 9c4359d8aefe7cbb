/// <summary>
/// Grid cell holding an emote name and a flag for whether the cell is empty.
/// </summary>
public class EmoteUiItem : GridItem
{
	public string emoteName;
	public bool isEmpty;
}
