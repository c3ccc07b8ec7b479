/*
 * Lays out one sprite per data item on a ring of empty child objects around this object, then each
 * frame projects those objects through the camera to place the sprites, sizes and fades them by
 * depth, and restacks their draw order so nearer sprites sit on top. Init must come first: it
 * stores the items, builds the ring and its sort records, and measures the angle between
 * neighbours. Turns requested through HandleInput start a tween that Update advances, changing the
 * ring's local Y angle while _index tracks the item counted as selected. Clear tears down the
 * nodes and sprites so Init can run again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CircleMenu : MonoBehaviour
{
    /// <summary>
    /// Maps a data item to the atlas sprite name for its node; GenerateMenu calls it once per item,
    /// so it must be assigned before Init.
    /// </summary>
    public delegate string ItemToSpriteNameDelegate(object item);
    public delegate void OnSelectDelegate();

    public dfPanel       Panel;
    public Camera         Camera;
    public dfAtlas        Atlas;

    /// <summary>
    /// Items passed to Init; GenerateMenu reads it by index and Selected returns the entry at
    /// _index. Clear sets it to null.
    /// </summary>
    System.Collections.IList _data;

    /// <summary>
    /// Nodes in generation order, which runs from the highest data index down to zero, so
    /// NodeList[j] belongs to _data[count - 1 - j].
    /// </summary>
    public List<MenuNode>  NodeList;

    public float          MinY;
    /// <summary>
    /// _zNear and _zFar hold the world Z of the ring's front and back (centre Z plus and minus
    /// _radius), captured when the ring is generated and used as depth bounds in Update.
    /// </summary>
    float                 _zNear;
    float                 _zFar;
    /// <summary>
    /// Spacing between neighbouring nodes in radians; _currentRot and _targetRot are radians too
    /// and become degrees only when applied to the transform.
    /// </summary>
    float                 _angleDiff;
    float                 _currentRot;
    float                 _targetRot;
    /// <summary>
    /// Hold-repeat state for each shoulder button, kept by HoldDownMovement.
    /// </summary>
    bool                  _inHoldLeft;
    bool                  _stillInHoldLeft;
    float                 _holdLeftCounter;
    bool                  _inHoldRight;
    bool                  _stillInHoldRight;
    float                 _holdRightCounter;
    /// <summary>
    /// Running rotation tween, or null before the first turn; Update advances it and treats a
    /// finished one like none.
    /// </summary>
    Tween                 _tween;
    /// <summary>
    /// Index into _data of the selected item; each turn moves it by one and wraps at both ends.
    /// </summary>
    int                   _index;
    Vector3               AxisOfRotation;
    int                   _numChildren;
    /// <summary>
    /// One record per node, reused every frame by RunSort to reorder sprite ZOrder by depth.
    /// </summary>
    dfList<MeunNodeSortRecord>             SortList = new dfList<MeunNodeSortRecord>();

    public float  MinSize = 0.25f; // minsize
    public float  MaxSize = 1.0f;  // maxsize
    public float  MinAlpha = 0.5f;
    public float  MaxAlpha = 1.0f;
    public float  MaxY = 100f; // maxy


    float _radius = 0.88f; // how big the circle is

    //--------------------------------------------------------------------------
    public float Opacity { get; set; }

    //--------------------------------------------------------------------------
    public int ItemCount { get { return _numChildren; } }

    //--------------------------------------------------------------------------
    public object Selected
    {
        // Valid only after Init: Clear sets _data to null, so reading this afterwards throws.
        get { return _data[_index]; }
    }

    //--------------------------------------------------------------------------
    public OnSelectDelegate   OnSelect { get; set; }
    public ItemToSpriteNameDelegate ItemToSprite { get; set; }

    //--------------------------------------------------------------------------
    public void Init(System.Collections.IList items)
    {
        // Stored before GenerateMenu, which reads _data by index to name each sprite.
        _data = items;

        // init values
        gameObject.transform.rotation   = Quaternion.Euler(0,90f,0);
        _currentRot                     = 0.0f;
        _targetRot                      = 0.0f;
        _index                          = 0;
        _tween                          = null;
        _stillInHoldLeft                = false;
        _numChildren                    = items.Count;

        NodeList = GenerateMenu(gameObject, _radius, _numChildren);

        for (int j = 0; j < _numChildren; ++j)
        {
            // Init only appends here, so records from an earlier Init stay unless Clear has
            // emptied SortList first.
            SortList.Add(new MeunNodeSortRecord(NodeList[j]));
        }

        // assumes all angels are equal
        _angleDiff = 0f;
        // Nodes are generated with falling angles, so this is one step of 2π/count: with 4 items
        // the first two angles are 3π/2 and π, giving π/2. With one item or none it stays 0 and a
        // turn goes nowhere.
        if (NodeList.Count > 1)
            _angleDiff = NodeList[0].Angle - NodeList[1].Angle;

        // Captured once for the gizmo drawing; the turning code does not read it.
        AxisOfRotation = gameObject.transform.up;

        // Sets the Y angle to zero to match _currentRot while keeping X and Z; the Update call
        // then places the sprites at once instead of on the next frame.
        SetSpokeY(0.0f);
        Update();
    }

    //--------------------------------------------------------------------------
    public List<MenuNode> GenerateMenu(GameObject parent, float r, int pts)
    {
        List<MenuNode>      ret = new List<MenuNode>();
        Vector3             o = parent.transform.position;

        // build segments, in 3D
        for (int i = pts - 1; i >= 0; --i)
        {
            // Angle in radians; i runs downward, so the list starts with the largest angle and
            // ends with angle 0 for _data[0]. With 4 items, i = 3 gives 3π/2.
            float  dgr = i * (2.0f * Mathf.PI / (pts ));

            // Points lie on a horizontal circle of radius r around the parent in world X and Z,
            // all at the parent's Y.
            float     mx = o.x + r * Mathf.Cos(dgr);
            float     mz = o.z + r * Mathf.Sin(dgr);

            // Each node gets its own sprite on Panel; Clear removes and destroys it.
            dfSprite sprite       = Panel.AddControl<dfSprite>();
            sprite.Atlas          = Atlas;
            sprite.SpriteName     = ItemToSprite(_data[i]);
            sprite.Position       = new Vector3(0,0);
            sprite.Pivot          = dfPivotPoint.MiddleCenter;
            GameObject nodeObject = new GameObject();
            // Parented to the menu object so the nodes follow its rotation, which is what turns
            // the ring.
            nodeObject.transform.parent = gameObject.transform;
            nodeObject.transform.position = new Vector3(mx, parent.transform.position.y, mz);
            nodeObject.name = string.Format("MenuNode {0}", i);

            ret.Add(new MenuNode(nodeObject, sprite, dgr));
        }

        // Uses _radius rather than r, so these bounds fit the ring only when the two are equal, as
        // they are when called from Init.
        _zNear = transform.position.z + _radius;
        _zFar = transform.position.z - _radius;

        return ret;
    }

    //--------------------------------------------------------------------------
    public void Start()
    {

    }

    //--------------------------------------------------------------------------
    public void SetSpokeY(float yRot)
    {
        // Replaces only the Y Euler angle (degrees) of the local rotation; X and Z are read back
        // and kept.
        gameObject.transform.localRotation = Quaternion.Euler(gameObject.transform.localRotation.eulerAngles.x, yRot,
            gameObject.transform.localRotation.eulerAngles.z);
    }

    //--------------------------------------------------------------------------
    public void RotateToNode(MenuNode node)
    {
        // Converts the node's radian angle to degrees and snaps without a tween, leaving _index
        // alone; an unfinished tween overwrites the angle on the next Update.
        float yRot = Mathf.Rad2Deg * node.Angle;
        Debug.Log(string.Format("Moving to {0} at angle {1} ({2} degrees)", node.GameObject.name, node.Angle, yRot));
        SetSpokeY(yRot);
        _currentRot = node.Angle;
    }

    //--------------------------------------------------------------------------
    void RunSort()
    {
        // Despite the name this ends up as the lowest ZOrder among the sprites, the base the new
        // orders count up from.
        int       highestZ = int.MaxValue;

        for (int i = 0; i < SortList.Count; ++i)
        {
            var           record = SortList[i];
            // Distance back from the ring's front: 0 for a node at the front, 2 × _radius for one
            // at the back.
            record.distance      = gameObject.transform.position.z + _radius - record.Node.GameObject.transform.position.z;
            if (record.Node.Sprite.ZOrder < highestZ)
                highestZ         = record.Node.Sprite.ZOrder;
        }

        // CompareTo is reversed, so the farthest record comes first.
        SortList.Sort();

        for (int i = 0; i < SortList.Count; ++i)
        {
            dfSprite   sprite = SortList[i].Node.Sprite;
            // The farthest sprite gets the base and each nearer one one more, so the nearest draws
            // on top: base 10 with 3 sprites gives 10, 11, 12 from back to front.
            sprite.ZOrder = highestZ++;
        }
    }

    //--------------------------------------------------------------------------
    public void Update()
    {
        // Nothing is placed, sorted or tweened while the panel is hidden, so a pending turn
        // pauses.
        if (!Panel.gameObject.activeInHierarchy)
            return;
        // ----------------------------------------------------------------------
        // scale and position textures bases on z
        // ----------------------------------------------------------------------
        for (int i = 0; i < _numChildren; ++i)
        {
            float      z      = NodeList[i].GameObject.transform.position.z;
            // The Y offset gets _zNear then _zFar as its Z bounds, the reverse of the order used
            // for size and alpha below.
            float      deltaY = U.LerpF(z, _zNear, _zFar, MinY, MaxY);
            Vector3    pos    = Camera.WorldToScreenPoint(NodeList[i].GameObject.transform.position); // projected in y up

            pos.y += deltaY;

            NodeList[i].Sprite.Position = pos; // move to target

            // setting size and alpha
            float        size   = U.LerpF(z, _zFar, _zNear, MinSize, MaxSize);
            float        alpha  = U.LerpF(z, _zFar, _zNear, MinAlpha, MaxAlpha);

            NodeList[i].Sprite.gameObject.transform.localScale = new Vector3(size, size, size);
            // Scaled by the menu-wide Opacity, so setting Opacity to 0 hides every sprite whatever
            // its depth.
            NodeList[i].Sprite.Opacity = alpha * Opacity;
        }

        RunSort();

        // ----------------------------------------------------------------------
        // rotate between menu items
        // ----------------------------------------------------------------------
        if (_tween == null || _tween.IsFinished())
        {
            // Reset once idle; the parameterless turns read _targetRot only while a tween is
            // running.
            _targetRot = 0;
        }
        else
        {
            _tween.Update(Time.deltaTime);
            // _currentRot follows the tween each frame, which the parameterless turns rely on when
            // chaining onto a running turn.
            _currentRot = _tween.Value;
            SetSpokeY(Mathf.Rad2Deg * _currentRot);
        }
    }

    //--------------------------------------------------------------------------
    public void RotateLeft(float amount)
    {
        // Left moves _index up and wraps past the last node to 0; RotateRight does the reverse.
        _index += 1;
        if (_index > NodeList.Count - 1)
            _index = 0;

        float    distance  = Mathf.Abs(_currentRot - amount);

        // A new tween replaces any running one and starts from wherever the ring is now.
        _tween  = new Tween(_currentRot, amount, distance, Tween.EaseOutCirc);
        _targetRot = amount;
    }

    //--------------------------------------------------------------------------
    public void RotateRight(float amount)
    {
        _index -= 1;
        if (_index < 0)
            _index = NodeList.Count - 1;

        float    distance = Mathf.Abs(_currentRot - amount);

        _tween  = new Tween(_currentRot, amount, distance, Tween.EaseOutCirc);
        _targetRot = amount;
    }

    //--------------------------------------------------------------------------
    public void OnDrawGizmos()
    {
        // Skips drawing before Init and after Clear.
        if (_numChildren == 0)
            return;

        Gizmos.color = Color.yellow;
        Gizmos.DrawWireSphere(gameObject.transform.position, 0.1f);
        Gizmos.color = Color.blue;
        for ( int i = 0; i < NodeList.Count; ++i )
        {
            Gizmos.DrawWireSphere(NodeList[i].GameObject.transform.position, 0.1f);
        }

        Gizmos.color = Color.red;
        Gizmos.DrawLine(gameObject.transform.position, gameObject.transform.position + gameObject.transform.up);
        Gizmos.color = Color.magenta;
        // Magenta shows the up axis saved at Init, red the current one.
        Gizmos.DrawLine(gameObject.transform.position, gameObject.transform.position + AxisOfRotation);
    }

    //------------------------------------------------------------------
    public MenuNode LastNode
    {
        // Because nodes are generated in reverse, this is the node for _data[0] at angle 0, while
        // FirstNode is the node for the last item.
        get { return NodeList[NodeList.Count - 1]; }
    }

    //------------------------------------------------------------------
    public MenuNode FirstNode
    {
        get { return NodeList[0]; }
    }

    //--------------------------------------------------------------------------
    public void RotateLeft()
    {
        // When idle the target is one spacing past _currentRot. Mid-turn the part not yet covered
        // is added so presses stack: spacing π/2, target 1.57 and current 1.0 give 1.0 + 1.57 +
        // 0.57 = 3.14, two steps from where the first turn began.
        if (_tween == null || _tween.IsFinished())
            RotateLeft(_currentRot + _angleDiff);
        else
            RotateLeft(_currentRot + _angleDiff + (_targetRot - _tween.Value));
    }

    //--------------------------------------------------------------------------
    public void RotateRight()
    {
        // Mirror of the parameterless RotateLeft: one spacing back, plus any part of a running
        // turn still to cover.
        if (_tween == null || _tween.IsFinished())
            RotateRight(_currentRot - _angleDiff);
        else
            RotateRight(_currentRot - _angleDiff + (_targetRot - _tween.Value));
    }

    //--------------------------------------------------------------------------
    public void HandleInput(Controller controller)
    {
        var   left = controller.L1Pressed;
        var   right = controller.R1Pressed;

        // May turn a held button into an extra press, so holding keeps the ring turning.
        HoldDownMovement(controller, ref left, ref right);

        // Left wins when both fire in one frame; at most one turn per call.
        if (left )
        {
            RotateLeft();
        }else
        if (right )
        {
            RotateRight();
        }

        // Select fires independently of turning, and only when a handler is set.
        if (controller.AcceptPressed && OnSelect != null )
        {
            OnSelect();
        }
    }

    /// <summary>
    /// Seconds of continued holding between repeated turns.
    /// </summary>
    const float HOLD_COOLDOWN = 0.25f;

    //--------------------------------------------------------------------------
    void HoldDownMovement(Controller controller, ref bool inLeft, ref bool inRight)
    {
        // Cleared every call, so a repeat only comes from a button held now that was already
        // marked held before.
        _stillInHoldLeft = false;
        _stillInHoldRight = false;

        if (controller.R1Held)
        {
            if (_inHoldRight)
                _stillInHoldRight = true;
            _inHoldRight = true;
        }
        else // should reset
        {
            // Letting go restarts the delay, so the next hold waits a full HOLD_COOLDOWN before
            // repeating.
            _holdRightCounter = 0f;
        }

        if (controller.L1Held)
        {
            if (_inHoldLeft)
                _stillInHoldLeft = true;
            _inHoldLeft = true;
        }
        else // should reset
        {
            _holdLeftCounter = 0f;
        }

        // running timer
        if (_stillInHoldRight)
        {
            _holdRightCounter += Time.deltaTime;
            // Strictly greater: at a steady 60 fps the counter passes 0.25 on the 16th counted
            // frame (16 × 1/60 ≈ 0.267), then starts again from 0.
            if (_holdRightCounter > HOLD_COOLDOWN)
            {
                _holdRightCounter = 0f;
                inRight = true;
            }
        }

        if (_stillInHoldLeft)
        {
            _holdLeftCounter += Time.deltaTime;
            if (_holdLeftCounter > HOLD_COOLDOWN)
            {
                _holdLeftCounter = 0f;
                inLeft = true;
            }
        }
    }

    //------------------------------------------------------------------
    internal void Clear()
    {
        // clean up meshes before removing container
        if (NodeList == null)
            return;

        for ( int i = 0; i < NodeList.Count; ++i )
        {
            // Node objects, panel controls and sprite objects all go, so a later Init builds a
            // fresh ring rather than adding to this one.
            Destroy(NodeList[i].GameObject);
            Panel.RemoveControl(NodeList[i].Sprite);
            Destroy(NodeList[i].Sprite.gameObject);
        }

        SortList.Clear();
        NodeList.Clear();

        // With zero children the per-node loops in Update and OnDrawGizmos do nothing until Init
        // runs again.
        _numChildren = 0;
        _data = null;
    }


    /// <summary>
    ///  These are used to sort the sprites by distance from center of menu and will override 
    ///  manipulation of individual sprite's ZOrder
    /// </summary>
    class MeunNodeSortRecord : System.IComparable<MeunNodeSortRecord>
    {
        /// <summary>
        /// Set by RunSort each frame just before sorting.
        /// </summary>
        public float distance;
        public MenuNode Node;

        //------------------------------------------------------------------
        public MeunNodeSortRecord(MenuNode node)
        {
            Node = node;
        }

        //------------------------------------------------------------------
        public int CompareTo(MeunNodeSortRecord other)
        {
            // Arguments are swapped to order by distance from largest to smallest.
            return other.distance.CompareTo(distance);
        }
    }

}
