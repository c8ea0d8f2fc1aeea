/*
 * Holds lists of animation names per path state and returns the entry for the current state. The
 * constructor gives each list exactly one name, so only state 0 has entries until the lists grow.
 */
using UnityEngine;
using System.Collections.Generic;

public class QnAreaInfo : TSingleton<QnAreaInfo>
{
    public List<string> ForwardAnimations;
    public List<string> BackwardAnimations;
    public List<string> IdleAnimations;
    public List<string> TurnAnimations;
    public string GotoAnimation;
    /// <summary>
    /// Index into all four lists, starting at 0.
    /// </summary>
    private int _currentState;
    public float animSpeed;

    public QnAreaInfo()
    {
        ForwardAnimations = new List<string>() { "ed_walk" };
        BackwardAnimations = new List<string>() { "ed_walk" };
        IdleAnimations = new List<string>() { "ed_idle" };
        TurnAnimations = new List<string>() { "ed_turn" };
        GotoAnimation = string.Empty;
        animSpeed = 1.0f;
    }

    public int GetPathState()
    {
        return _currentState;
    }

    public string GetForwardAnimation()
    {
        // The forward, backward and idle getters index directly and throw
        // ArgumentOutOfRangeException once the state passes the end of their list.
        return ForwardAnimations[_currentState];
    }

    public string GetBackwardAnimation()
    {
        return BackwardAnimations[_currentState];
    }

    public string GetIdleAnimation()
    {
        return IdleAnimations[_currentState];
    }

    public string GetTurnAnimation()
    {
        string result = null;
    
        // Returns null instead of throwing when no turn animation exists for the current state.
        if (TurnAnimations.Count > _currentState) result = TurnAnimations[_currentState];

        return result;
    }
}
