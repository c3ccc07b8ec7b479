using UnityEngine;

/// <summary>
/// One crew card on the hire and manage screens. A card is either locked (a party slot the player
/// has not earned), empty, or shows a crew member's health and XP.
/// </summary>
public class UICrewCard2 : MonoBehaviour
{
	public dfControl Control;
	/// <summary>The glow behind the card; StateManageCrew fades its colour in on the focused card.</summary>
	public SpriteRenderer Focus;
	public dfControl LockedIcon;
	public dfControl EmptyIcon;
	public dfControl CrewDetails;
	public dfSprite HealthBar;
	public dfLabel XPLabel;
	/// <summary>How far the focused card is raised above the others.</summary>
	public int FocusZOrderOffset = 10;

	private int _defaultZOrder;

	public CrewStats Crew { get; private set; }

	public bool HasCrew { get { return Crew != null; } }

	void Awake()
	{
		_defaultZOrder = Control.ZOrder;
	}

	public void SetCrew(CrewStats crew, bool locked)
	{
		Crew = crew;
		LockedIcon.IsVisible = locked;
		EmptyIcon.IsVisible = !locked && crew == null;
		CrewDetails.IsVisible = crew != null;
		if (crew != null)
		{
			HealthBar.FillAmount = crew.Health01;
			XPLabel.Text = crew.XP.ToString();
		}
	}

	public void SetOpacity(float opacity)
	{
		Control.Opacity = opacity;
	}

	public float GetOpacity()
	{
		return Control.Opacity;
	}

	/// <summary>
	/// Draws this card above the others while it is the largest one.
	/// </summary>
	public void MoveToFocusLayer(bool focus)
	{
		Control.ZOrder = focus ? _defaultZOrder + FocusZOrderOffset : _defaultZOrder;
	}
}
