/*
 * Serializable pairing of a gender value with the avatar GameObject that represents it.
 */
using UnityEngine;

[System.Serializable]
public class AvatarData
{
    public eGender Gender;
    public GameObject AvatarObj;			
}
