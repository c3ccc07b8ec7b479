/*
 * Each frame, finds the nearest player trigger and shows its prompt. It fades Control in or out,
 * sets the accept button's sprite, colour and localised text, and lays out one or two
 * button-and-label pairs around the control's centre. Start must find a main camera, or the
 * component disables itself. Start also caches the player transform, which only the gizmo reads.
 */
using UnityEngine;
using System.Linq;

public class UITriggerTip : MonoBehaviour
{
    public float SpinSpeed = 4f;
    private float Padding = 8f;

    public Camera Camera;
    public dfControl Control;

    public dfLabel LabelA;
    public dfLabel LabelB;
    public dfSprite ButtonA;
    public dfSprite ButtonB;

    private float _accumTime;

    private Camera _mainCamera;
    private Transform _controlTransform;
    private Transform _followTransform;
    private dfGUIManager _manager;

    void Start()
    {        
        if( _mainCamera == null )
        {
            _mainCamera = Camera.main;
            if (_mainCamera == null)
            {
                Debug.LogError("dfFollowObject component is unable to determine which camera is the MainCamera", gameObject);
                enabled = false;
                return;
            }
        }     

        _controlTransform = Control.transform;
        _followTransform = MainScript.Main.PlayerObject.transform;
        _manager = Control.GetManager();
        // ButtonB's sprite is set once here; Update only shows or hides ButtonB.
        ButtonB.SpriteName = UINavbar.ControlIconDict[eControlIcon.Triangle];
    }

    void Update()
    {
        if (MainScript.Main == null || MainScript.Main.TriggerSet == null)
        {
            return;
        }

        PlayerTrigger nearestHit = MainScript.Main.TriggerSet.CalcNearest();

        if (nearestHit == null)
        {
            if (Control.Opacity > 0f)
            {
                // Lerp with a frame-scaled factor gives an exponential fade that never quite
                // reaches zero. At 60 fps, each frame keeps about 92% of the opacity. Fading in
                // uses twice the rate.
                Control.Opacity = Mathf.Lerp(Control.Opacity, 0f, Time.deltaTime * 5f);
            }
            // Returning here leaves the text and positions from the last trigger in place while
            // the prompt fades.
            return;
        }
        else
        {
            if (Control.Opacity < 1f)
            {
                Control.Opacity = Mathf.Lerp(Control.Opacity, 1f, Time.deltaTime * 10f);
            }
        }

        var width = LabelA.Width;

        string acceptKey = nearestHit.Owner.AcceptKey;
        // This stays empty when the trigger has no accept key, so LabelA is cleared instead of
        // showing a lookup of an empty key.
        string acceptText = string.Empty;
        if (!string.IsNullOrEmpty(acceptKey))
        {
            acceptText = Localisation.Get(acceptKey);
        }

        if (nearestHit.Owner.IsAcceptEnabled)
        {
            ButtonA.SpriteName = UINavbar.ControlIconDict[eControlIcon.Accept];
            LabelA.Color = MainScript.Main.ButtonLabelDefault;
        }
        else
        {
            ButtonA.SpriteName = UINavbar.ControlIconDisabledDict[eControlIcon.Accept];
            LabelA.Color = MainScript.Main.ButtonLabelDisabled;
        }
        if (LabelA.Text != acceptText)
	    {
 	        LabelA.Text = acceptText;
	    }
      
        if (nearestHit.Owner.IsTriangleUsed)
        {
            LabelB.gameObject.SetActive(true);
            ButtonB.gameObject.SetActive(true);

            var triangleText = Localisation.Get(nearestHit.Owner.TriangleKey);
            width = Mathf.Max(LabelB.Width, width);

            if (LabelB.Text != triangleText)
            {
                LabelB.Text = triangleText;
            }

            //total width
            var totalWidth = LabelA.Width + Padding + ButtonA.Width + (Padding * 2f);

            // With both prompts, pair A ends 2*Padding left of centre and pair B starts 2*Padding
            // right of it. Example: control width 400, LabelA 100, ButtonA 32 and Padding 8 give
            // totalWidth 156. ButtonA goes at 44 and LabelA at 84, ending at 184, and ButtonB
            // starts at 216.
            var pos = ButtonA.RelativePosition;
            pos.x = Control.Width / 2f - totalWidth;
            ButtonA.RelativePosition = pos;

            var pos2 = LabelA.RelativePosition;
            pos2.x = pos.x + ButtonA.Width + Padding;
            LabelA.RelativePosition = pos2;

            var pos3 = ButtonB.RelativePosition;
            pos3.x = Control.Width / 2f + Padding * 2f;
            ButtonB.RelativePosition = pos3;

            var pos4 = LabelB.RelativePosition;
            pos4.x = pos3.x + ButtonB.Width + Padding;
            LabelB.RelativePosition = pos4;
        }
        else
        {
            ButtonB.gameObject.SetActive(false);
            LabelB.gameObject.SetActive(false);

            var thirdWidth = LabelA.Width + Padding + ButtonA.Width;
            var pos = ButtonA.RelativePosition;
            // Centres the single pair. With the same sizes, the pair is 140 wide, ButtonA sits at
            // 130 and LabelA at 170, ending at 270.
            pos.x = Control.Width / 2f - thirdWidth / 2f;
            ButtonA.RelativePosition = pos;

            var pos2 = LabelA.RelativePosition;
            pos2.x = pos.x + ButtonA.Width + Padding;
            LabelA.RelativePosition = pos2;
        }
    }

    public void OnDrawGizmos()
    {
        if (MainScript.Main == null)
        {
            return;
        }

        if (MainScript.Main.TriggerSet == null)
        {
            return;
        }

        // Recomputes the nearest trigger and marks the midpoint between the player and that
        // trigger with a sphere of radius 1.
        PlayerTrigger nearestHit = MainScript.Main.TriggerSet.CalcNearest();

        if (nearestHit == null)
        {
            return;
        }

        Vector3 playerPos = _followTransform.position;
        Vector3 triggerPos = nearestHit.GameObject.transform.position;
        Vector3 midPoint = (playerPos + triggerPos) * 0.5f;

        Gizmos.DrawSphere(midPoint, 1f);
    }
}
