/*
 * Tags a field with a name; ShouldShow is true only when the machine's name exactly equals that
 * name.
 */
using UnityEngine;
using System;

public class ShowForAttribute : PropertyAttribute 
{

    #region Properties

    public String User { get; private set; }

    public bool ShouldShow
    {
        get
        {
            return System.Environment.MachineName == User;
        }
    }

    #endregion

    #region Methods

    public ShowForAttribute(String user)
    {
        User = user;
    }

    #endregion
}
