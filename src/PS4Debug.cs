/*
 * On-screen object browser driven by the gamepad. Pressing triangle while inactive lists childless
 * objects within 15 units of the player under the player's current hex, sorted nearest first, and
 * switches to the list state. In that state this component updates the controller itself and moves
 * a cursor through a ten-row scrolling window. Accept toggles the selected object's active flag,
 * triangle swaps its renderer material for a default one, and decline returns to inactive and
 * clears the list. OnGUI draws the window from _viewIndex and _dataIndex.
 */
using UnityEngine;
using System.Collections.Generic;

public class PS4Debug : MonoBehaviour
{
  public class GameObjectDesc
  {
    public GameObject GO { get; set; }
    public string FullName { get; set; }
  }

  enum eState
  {
    Inactive,
    List
  }

  const int _dateViewAmount = 10;

  eState _state = eState.Inactive;
  int _viewIndex = 0;
  int _dataIndex = 0;
  List<GameObjectDesc> _data = new List<GameObjectDesc>();
  Material _diffuse = null;

  public void Awake()
  {
    _data.Clear();
    _dataIndex = 0;

    // A throwaway plane is created only to borrow the default material of a new primitive, then
    // destroyed at once.
    GameObject go = GameObject.CreatePrimitive(PrimitiveType.Plane);
    go.active = false;
    _diffuse = go.GetComponent<MeshRenderer>().sharedMaterial;
    GameObject.DestroyImmediate( go );
  }

  private void Update()
  {
    switch ( _state )
    {
      case eState.Inactive:

        if ( MainScript.Main.Controller.TrianglePressed )
        {
          MoveToList();
        }

        break;

      case eState.List:

        MainScript.Main.Controller.Update();

        if ( MainScript.Main.Controller.MenuDown )
        {
          // With an empty list this gives -1, which the index checks below reject.
          _dataIndex = Mathf.Min( _dataIndex + 1, _data.Count - 1 );
          // Scrolls when the cursor passes the last visible row: with _viewIndex 0, moving to
          // index 10 pushes the window start to 1.
          if ( _dataIndex > _viewIndex + _dateViewAmount - 1 )
          {
            PushMenuDown();
          }
        }

        if ( MainScript.Main.Controller.MenuUp )
        {
          _dataIndex = Mathf.Max( _dataIndex - 1, 0 );
          if ( _dataIndex < _viewIndex )
          {
            PushMenuUp();
          }
        }

        if ( MainScript.Main.Controller.AcceptPressed && _dataIndex >= 0 && _dataIndex < _data.Count )
        {
          _data[_dataIndex].GO.SetActive( !_data[_dataIndex].GO.activeSelf );
        }

        if ( MainScript.Main.Controller.TrianglePressed && _dataIndex >= 0 && _dataIndex < _data.Count )
        {
          if( _data[_dataIndex].GO.GetComponent<Renderer>() != null )
            _data[_dataIndex].GO.GetComponent<Renderer>().sharedMaterial = _diffuse;
        }

        if ( MainScript.Main.Controller.DeclinePressed )
        {
          MoveToInactive();
        }

        break;
    }
  }

  private void PushMenuUp()
  {
    _viewIndex = Mathf.Max( 0, _viewIndex - 1 );
  }

  private void PushMenuDown()
  {
    _viewIndex = _viewIndex + 1;
    // Caps the window start at Count - 10 + 1, for example 6 with 15 entries.
    if ( _viewIndex > _data.Count - _dateViewAmount + 1 )
    {
      _viewIndex--;
    }
  }

  private int GoComparer( GameObjectDesc a, GameObjectDesc b )
  {
    float aDist = Vector3.Distance( a.GO.transform.position, MainScript.Main.PlayerObject.transform.position );
    float bDist = Vector3.Distance( b.GO.transform.position, MainScript.Main.PlayerObject.transform.position );
    return aDist.CompareTo( bDist );
  }

  private void MoveToList()
  {
    _state = eState.List;
    _data.Clear();
    _viewIndex = 0;

    Vector3 playerPos = MainScript.Main.PlayerObject.transform.position;

    if ( MainScript.Main.PlayerScript.CurrentHex != null )
    {
      // Without an argument, GetComponentsInChildren skips inactive objects, so objects already
      // switched off are not listed. The hex's own transform is included and goes through the same
      // filters.
      Transform[] transforms = MainScript.Main.PlayerScript.CurrentHex.GetComponentsInChildren<Transform>();
      for ( int i = 0; i < transforms.Length; i++ )
      {
        GameObject go = transforms[i].gameObject;
        if ( go )
        {
          if ( go.name != "Cube" )
          {
            // Keeps only leaf objects not named "Cube", within 15 units of the player, whose full
            // name has no ".collision" part.
            if ( go.transform.childCount == 0 )
            {
              string fullName = U.FullName( go );
              float distance = Vector3.Distance( go.transform.position, MainScript.Main.PlayerScript.transform.position );

              if ( distance < 15 )
              {
                if ( fullName.Contains( ".collision" ) )
                {
                  continue;
                }

                GameObjectDesc desc = new GameObjectDesc();
                desc.FullName = fullName;
                desc.GO = go;
                _data.Add( desc );
              }
            }
          }
        }
      }
    }

    // Distances are measured against the player's position at sort time, nearest first.
    _data.Sort( GoComparer );   
    _dataIndex = 0;
  }

  private void MoveToInactive()
  {
    _state = eState.Inactive;
    _viewIndex = 0;
    _dataIndex = 0;
    _data.Clear();
  }

  private void OnGUI()
  {
    GUI.Box( new Rect( 0, 0, 256, 24 ), "PS4 DEBUG" );

    switch ( _state )
    {
      case eState.Inactive:
        break;

      case eState.List:

        const int height = 308;
        const int width = 640;

        GUI.Box( new Rect( 0, 28, width, height + 2 ), string.Empty );

        // Rows are 32 pixels apart from y 28, numbered from 1, with a caret on the selection. The
        // footer box follows the last drawn row.
        int y = 28;

        for ( int i = 0; i < _dateViewAmount; i++ )
        {
          int index = _viewIndex + i;
          if ( index >= _data.Count )
          {
            break;
          }

          string carret = _dataIndex == index ? ">" : " ";
          string name = _data[index].FullName;
          string active = _data[index].GO.activeSelf ? "[active]" : "[inactive]";
          string text = string.Format( "{0} {1}. {2} {3}", carret, ( index + 1 ).ToString(), active, name );
          GUI.Label( new Rect( 10, y, width, 24 ), text );

          y = y + 32;
        }

        GUI.Box( new Rect( 0, y, width, 24 ), string.Format( "{0}/{1}", ( _dataIndex + 1 ), _data.Count ) );

        break;
    }
  }
}
