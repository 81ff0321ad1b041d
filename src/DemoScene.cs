using UnityEngine;

/// <summary>
/// Battle scene with no scoring
/// </summary>
public class DemoScene : BaseScene
{
    protected override void RestartRound()
    {
        base.RestartRound();
    }

    /// <summary>
    /// Hits are ignored, so demo rounds never score or end.
    /// </summary>
    protected override void HandleHits()
    {
    }
}
