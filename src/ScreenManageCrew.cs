using UnityEngine;

/// <summary>
/// Crew management: four cards to browse, and a larger CrewCard that flies to CrewCardPos to show
/// one crew member with their traits.
/// </summary>
public class ScreenManageCrew : MonoBehaviour
{
	public dfControl Control;
	public dfPanel BackingPanel;
	/// <summary>Parent of the dismiss yes/no box.</summary>
	public dfControl OverlayPanel;
	public UINavbar Navbar;
	public UICrewCard2[] Cards;
	public UICrewCard2 CrewCard;
	public dfControl CrewDetails;
	public dfLabel TitleTraitH2;
	public dfLabel[] TraitNames;
	public dfLabel[] TraitDescriptions;
	public float CardScaleDefault = 1.0f;
	public float CardScaleFocus = 1.15f;
	public float CardScaleSpeed = 8.0f;
	public float CardZRotFocus = 0.0f;
	public Vector3 CrewCardPos;
	public Quaternion CrewCardRot = Quaternion.identity;
	public float CrewCardScale = 1.5f;

	/// <summary>
	/// One name and description row per trait slot; empty slots are hidden.
	/// </summary>
	public void FillTraits(eCrewTrait[] traits)
	{
		ScreenCrewHire.FillTraits(TraitNames, TraitDescriptions, traits);
	}

	public void SetCrewDetailsOpacity(float opacity)
	{
		CrewDetails.Opacity = opacity;
		TitleTraitH2.Opacity = opacity;
	}

	public void HideTraitDetails()
	{
		SetCrewDetailsOpacity(0);
	}
}
