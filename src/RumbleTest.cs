/*
 * Standalone tuning screen for controller rumble, using its own Controller instance set up in
 * Awake. Each frame it reads input, advances vibration and fires Vibrate with the current settings
 * on accept. Up and down move a selection over four rows (0 duration, 1 falloff, 2 small motor, 3
 * big motor), and left or right nudges the selected value through Push. OnGUI draws the same
 * values as sliders that write back to the fields, so pad and mouse edit the same state.
 */
using UnityEngine;

public class RumbleTest : MonoBehaviour
{
  private const float MaxFallOff = 5f;

  private int _menuIndex = 0;
  private Controller _controller = new Controller();
  private float _duration = 1f;
  private float _fallOff = 0.24f;
  private int _vibrateBig = 50;
  private int _vibrateSmall = 50;

  private void Awake()
  {
    _controller.Init();
  }

  private void Update()
  {
    _controller.Update();
    _controller.UpdateVibration( Time.deltaTime );

    if ( _controller.AcceptPressed )
    {
      // Uses the values as they stand this frame, including any slider change from the last OnGUI.
      _controller.Vibrate( _duration, _fallOff, _vibrateBig, _vibrateSmall );
    }

    if ( _controller.MenuDown )
    {
      _menuIndex++;
      // Selection is clamped to the four rows, not wrapped.
      if ( _menuIndex > 3 )
      {
        _menuIndex = 3;
      }
    }

    if ( _controller.MenuUp )
    {
      _menuIndex--;
      if ( _menuIndex < 0 )
      {
        _menuIndex = 0;
      }
    }

    if ( _controller.MenuLeft )
    {
      Push( true );
    }
    else if ( _controller.MenuRight )
    {
      Push( false );
    }
  }

  /// <summary>
  /// Each press moves one step and clamps: duration by 0.05 within 0 to 2, falloff by 0.05 within 0
  /// to MaxFallOff, motors by 5 within 0 to 255. Example: a motor at 253 plus one press gives 255,
  /// not 258.
  /// </summary>
  private void Push( bool left )
  {
    if ( _menuIndex == 0 )
    {
      if ( left )
      {
        _duration = Mathf.Clamp( _duration - 0.05f, 0f, 2f );
      }
      else
      {
        _duration = Mathf.Clamp( _duration + 0.05f, 0f, 2f );
      }
    }
    else if ( _menuIndex == 1 )
    {
      if ( left )
      {
        _fallOff = Mathf.Clamp( _fallOff - 0.05f, 0f, MaxFallOff );
      }
      else
      {
        _fallOff = Mathf.Clamp( _fallOff + 0.05f, 0f, MaxFallOff );
      }
    }
    else if ( _menuIndex == 2 )
    {
      if ( left )
      {
        _vibrateSmall = Mathf.Clamp( _vibrateSmall - 5, 0, 255 );
      }
      else
      {
        _vibrateSmall = Mathf.Clamp( _vibrateSmall + 5, 0, 255 );
      }
    }
    else if ( _menuIndex == 3 )
    {
      if ( left )
      {
        _vibrateBig = Mathf.Clamp( _vibrateBig - 5, 0, 255 );
      }
      else
      {
        _vibrateBig = Mathf.Clamp( _vibrateBig + 5, 0, 255 );
      }
    }
  }

  private void OnGUI()
  {
    const int y = 25;
    int sliderX = 96;
    const int lineHeight = 36;
    const int sliderWidth = 256;

    // Value labels start at 96 + 256 + 6 = 358, just right of the sliders; rows fall at y 25, 61,
    // 97 and 133.
    int valueLabelX = sliderX + sliderWidth + 6;

    GUIStyle selectedStyle = new GUIStyle();
    GUIStyle unSelectedStyle = new GUIStyle();
    selectedStyle.normal.textColor = Color.yellow;
    unSelectedStyle.normal.textColor = Color.white;

    const int x = 3;
    int labelWidth = 128;
    int height = 32;

    GUI.Label( new Rect( x, y, labelWidth, height ), "Duration", _menuIndex == 0 ? selectedStyle : unSelectedStyle );
    _duration = GUI.HorizontalSlider( new Rect( sliderX, y, sliderWidth, height ), _duration, 0f, 2f );
    // "00.00" pads to two integer digits, so 0.24 shows as 00.24.
    GUI.Label( new Rect( valueLabelX, y, labelWidth, height ), _duration.ToString( "00.00" ), _menuIndex == 0 ? selectedStyle : unSelectedStyle );

    int rowY = y + lineHeight;
    GUI.Label( new Rect( x, rowY, labelWidth, height ), "Falloff", _menuIndex == 1 ? selectedStyle : unSelectedStyle );
    _fallOff = GUI.HorizontalSlider( new Rect( sliderX, rowY, sliderWidth, height ), _fallOff, 0f, MaxFallOff );
    GUI.Label( new Rect( valueLabelX, rowY, labelWidth, height ), _fallOff.ToString( "00.00" ), _menuIndex == 1 ? selectedStyle : unSelectedStyle );

    rowY = y + ( lineHeight * 2 );
    GUI.Label( new Rect( x, rowY, labelWidth, height ), "Small Motor", _menuIndex == 2 ? selectedStyle : unSelectedStyle );
    // The slider returns a float; flooring keeps the motor value an int, so 127.9 becomes 127.
    _vibrateSmall = Mathf.FloorToInt( GUI.HorizontalSlider( new Rect( sliderX, rowY, sliderWidth, height ), _vibrateSmall, 0f, 255f ) );
    GUI.Label( new Rect( valueLabelX, rowY, labelWidth, height ), _vibrateSmall.ToString(), _menuIndex == 2 ? selectedStyle : unSelectedStyle );

    rowY = y + ( lineHeight * 3 );
    GUI.Label( new Rect( x, rowY, labelWidth, height ), "Big Motor", _menuIndex == 3 ? selectedStyle : unSelectedStyle );
    _vibrateBig = Mathf.FloorToInt( GUI.HorizontalSlider( new Rect( sliderX, rowY, sliderWidth, height ), _vibrateBig, 0f, 255f ) );
    GUI.Label( new Rect( valueLabelX, rowY, labelWidth, height ), _vibrateBig.ToString(), _menuIndex == 3 ? selectedStyle : unSelectedStyle );

  }
}
