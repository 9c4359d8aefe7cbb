/*
 * Refreshes one part's panel from metaData: the name, the cost (blank once the part is owned), the
 * upgrade progress as "done/stars", and the texture. The buy button shows for unowned parts and is
 * enabled only when the part is unlocked. The equip button shows for owned parts not in the local
 * player's recipe, and the upgrade button for owned parts with stars left. A null metaData blanks
 * everything and hides all three buttons.
 */
using UnityEngine;

public class CacUiItem : MonoBehaviour
{
	public ButtonScript buyButton;
	public ButtonScript equipButton;
	public ButtonScript upgradeButton;
	public CharacterDB.MetaData metaData;

	public void UpdateArt()
	{
		CharacterDB.MetaData m = metaData;
		bool owned = m != null && m.IsOwned;
		int progress = m == null ? 0 : Profile.Instance.GetPartUpgradeProgress(m.hash);
		EB.UIUtils.SetLabelContents(gameObject, "Name", m == null ? string.Empty : m.friendlyName);
		EB.UIUtils.SetLabelContents(gameObject, "Cost", m == null || owned ? string.Empty : m.cost.ToString());
		EB.UIUtils.SetLabelContents(gameObject, "Progress", m == null ? string.Empty : progress + "/" + m.numUpgradeStars);
		UITexture texture = EB.Util.FindComponent<UITexture>(gameObject);
		if (texture != null)
		{
			// ChangeExtension with null drops the extension, because Resources paths have none.
			// For example, "head/cap.png" becomes "head/cap".
			texture.mainTexture = m == null ? null : Resources.Load("cac_ui_parts/" + System.IO.Path.ChangeExtension(m.cacTexturePath, null), typeof(Texture2D)) as Texture;
		}
		Show(buyButton, m != null && !owned, m != null && !m.IsLocked);
		// owned is false whenever m is null, so m is only dereferenced here when it is set.
		Show(equipButton, owned && CharacterManager.Instance.LocalPlayer.recipe.GetPart(m.category) != m.hash, true);
		Show(upgradeButton, owned && progress < m.numUpgradeStars, true);
	}

	static void Show(ButtonScript button, bool show, bool enable)
	{
		if (button != null)
		{
			NGUITools.SetActive(button.gameObject, show);
			button.SetEnabled(enable);
		}
	}
}
