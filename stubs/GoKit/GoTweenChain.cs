// Stand-in for GoKit's GoTweenChain: tweens played one after another.
using System.Collections.Generic;
using UnityEngine;

public class GoTweenChain : AbstractGoTween
{
    readonly List<GoTween> m_items = new List<GoTween>();
    int m_current;

    public GoTweenChain append(GoTween tween)
    {
        m_items.Add(tween);
        return this;
    }

    public void play()
    {
        Go.addTween(this);
    }

    internal override bool hasTarget(Transform target)
    {
        return m_items.Exists(t => t.hasTarget(target));
    }

    // The next tween starts in the frame the one before it ends, from where that one left off.
    internal override bool update(float deltaTime)
    {
        while (m_current < m_items.Count)
        {
            if (!m_items[m_current].update(deltaTime))
            {
                return false;
            }
            ++m_current;
            deltaTime = 0f;
        }
        return true;
    }
}
