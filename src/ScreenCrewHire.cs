using UnityEngine;

/// <summary>
/// The hire screen for one stranded crew member: their card, their traits and the hire navbar.
/// </summary>
public class ScreenCrewHire : MonoBehaviour
{
	public dfControl Control;
	public dfPanel BackingPanel;
	public UINavbar Navbar;
	public dfLabel Title;
	public UICrewCard2 Card;
	public dfControl CrewDetails;
	public dfLabel[] TraitNames;
	public dfLabel[] TraitDescriptions;

	/// <summary>
	/// One name and description row per trait slot; empty slots are hidden.
	/// </summary>
	public void FillTraits(eCrewTrait[] traits)
	{
		CrewTraitSettings settings = MainScript.Main.CrewTraitSettings;
		for (int i = 0; i < TraitNames.Length; i++)
		{
			bool used = i < traits.Length && traits[i] != eCrewTrait.None;
			TraitNames[i].IsVisible = used;
			TraitDescriptions[i].IsVisible = used;
			if (used)
			{
				TraitNames[i].Text = settings.GetTraitName(traits[i]);
				TraitNames[i].Color = settings.GetTraitColor(traits[i]);
				TraitDescriptions[i].Text = settings.GetTraitDescription(traits[i]);
			}
		}
	}

	public void SetCrewDetailsOpacity(float opacity)
	{
		CrewDetails.Opacity = opacity;
	}
}
