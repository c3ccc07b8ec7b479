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

	public void FillTraits(eCrewTrait[] traits)
	{
		FillTraits(TraitNames, TraitDescriptions, traits);
	}

	/// <summary>
	/// One name and description row per trait slot; empty slots are hidden. The crew screens share it.
	/// </summary>
	public static void FillTraits(dfLabel[] names, dfLabel[] descriptions, eCrewTrait[] traits)
	{
		CrewTraitSettings settings = MainScript.Main.CrewTraitSettings;
		for (int i = 0; i < names.Length; i++)
		{
			bool used = i < traits.Length && traits[i] != eCrewTrait.None;
			names[i].IsVisible = used;
			descriptions[i].IsVisible = used;
			if (used)
			{
				names[i].Text = settings.GetTraitName(traits[i]);
				names[i].Color = settings.GetTraitColor(traits[i]);
				descriptions[i].Text = settings.GetTraitDescription(traits[i]);
			}
		}
	}

	public void SetCrewDetailsOpacity(float opacity)
	{
		CrewDetails.Opacity = opacity;
	}
}
