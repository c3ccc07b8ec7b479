using System;
using UnityEngine;

/// <summary>
/// The dust kicked up at the player's feet. CameraControlScript turns it on as the player starts
/// running and then, every DustFrequency seconds of running, again with chance DustEmitChance;
/// each turn-on emits for DustTime seconds.
/// </summary>
[Serializable]
public class DustStats
{
    public ParticleSystem Dust;

    /// <summary>
    /// Seconds of running between chances of a fresh puff.
    /// </summary>
    public float DustFrequency = 0.5f;
    /// <summary>
    /// Chance, 0 to 1, that a puff is emitted at each of those moments.
    /// </summary>
    public float DustEmitChance = 0.1f;
    /// <summary>
    /// Seconds a puff keeps emitting.
    /// </summary>
    public float DustTime = 0.4f;

    /// <summary>
    /// Seconds the current puff has been emitting.
    /// </summary>
    internal float _dustCounter;

    bool _emitting;
    bool _disabled;

    public void Init()
    {
        _disabled = false;
        TurnOffDust();
        _dustCounter = 0f;
    }

    public void TurnOnDust()
    {
        if (_disabled)
        {
            return;
        }
        _emitting = true;
        _dustCounter = 0f;
        Dust.enableEmission = true;
        if (!Dust.isPlaying)
        {
            Dust.Play();
        }
    }

    public void TurnOffDust()
    {
        _emitting = false;
        Dust.enableEmission = false;
    }

    /// <summary>
    /// Stops the dust for good: later TurnOnDust calls do nothing until Init.
    /// </summary>
    public void Disable()
    {
        TurnOffDust();
        _disabled = true;
    }

    /// <summary>
    /// Ends a puff once it has emitted for DustTime seconds.
    /// </summary>
    public void Update()
    {
        if (!_emitting)
        {
            return;
        }
        _dustCounter += Time.deltaTime;
        if (_dustCounter >= DustTime)
        {
            TurnOffDust();
        }
    }
}
