using UnityEngine;

/// <summary>
/// Plays the player's legacy animations: LocalPlayerMove's first layer name on the base layer 0,
/// its second on the upper-body layer 1.
/// </summary>
public class PlayerAnimations : MonoBehaviour
{
    public Animation playerAnimations;
    public AnimationClip punchLeftAnimation;
    public AnimationClip punchRightAnimation;
    public AnimationClip hitAnimation;
    public AnimationClip recoilAnimation;
    public bool animationsReady;

    void Start()
    {
        animationsReady = true;
    }

    /// <summary>
    /// An empty upper-body name stops what plays on layer 1. An empty base name, or one with no
    /// clip, leaves its layer as it is.
    /// </summary>
    public void setAnimState(string layer1, string layer2)
    {
        play(layer1, 0);
        if (layer2 == string.Empty)
            foreach (AnimationState state in playerAnimations)
                if (state.layer == 1)
                    playerAnimations.Stop(state.name);
        play(layer2, 1);
    }

    /// <summary>
    /// A name ending in "nofade", such as "idlenofade", plays the clip named before it at once.
    /// </summary>
    void play(string anim, int layer)
    {
        bool nofade = anim.EndsWith("nofade");
        if (nofade)
            anim = anim.Substring(0, anim.Length - "nofade".Length);
        AnimationState state = playerAnimations[anim];
        if (state == null)
            return;
        state.layer = layer;
        if (nofade)
            playerAnimations.Play(anim);
        else
            playerAnimations.CrossFade(anim);
    }

    public void stopanimate(string anim)
    {
        playerAnimations.Stop(anim);
    }

    public bool isAnimPlaying(string anim)
    {
        return playerAnimations.IsPlaying(anim);
    }
}
