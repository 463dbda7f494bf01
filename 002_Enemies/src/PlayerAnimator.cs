/*
 * Player animator that sets culling to always animate before the base class's Awake runs.
 */
using UnityEngine;

public class PlayerAnimator : AnimatorBase
{
    #region Methods

    protected override void Awake()
    {
        this.cullMode = AnimatorCullingMode.AlwaysAnimate;
        base.Awake();
    }

    protected override void Start()
    { 
        base.Start();
    }
    #endregion
}
