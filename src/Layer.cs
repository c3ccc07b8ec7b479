/*
 * Keeps each physics layer number in a static int, so code that compares or assigns layers skips a
 * name lookup.
 */
using UnityEngine;

/// <summary>
/// The physics layer numbers the game compares and assigns, looked up by name once at start-up
/// by Init.
/// </summary>
public static class Layer
{
    /// <summary>
    /// Each field reads 0, which is also the built-in Default layer, until Init runs, so a check
    /// made earlier matches objects on Default.
    /// </summary>
    public static int Default;
    public static int Player;
    public static int PlayerKnockback;
    public static int Crew;
    public static int Critter;
    public static int CritterKnockback;
    public static int Slashable;
    public static int Terrain;
    public static int Container;
    public static int Interactive;

    public static void Init()
    {
        // NameToLayer returns -1 for a name missing from the project's layer settings, so that
        // field then matches no object.
        Default = LayerMask.NameToLayer("Default");
        Player = LayerMask.NameToLayer("Player");
        PlayerKnockback = LayerMask.NameToLayer("PlayerKnockback");
        Crew = LayerMask.NameToLayer("Crew");
        Critter = LayerMask.NameToLayer("Critter");
        CritterKnockback = LayerMask.NameToLayer("CritterKnockback");
        Slashable = LayerMask.NameToLayer("Slashable");
        Terrain = LayerMask.NameToLayer("Terrain");
        Container = LayerMask.NameToLayer("Container");
        Interactive = LayerMask.NameToLayer("Interactive");
    }
}
