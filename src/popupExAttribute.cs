/*
 * Unity property attribute exposing a read-only array of option strings.
 */
using UnityEngine;

public class popupExAttribute : PropertyAttribute
{
  public readonly string[] options;

  public popupExAttribute( string folder, string match )
  {
  }

  private popupExAttribute( )
  {

  }

}
