using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// An animation of a container with its probability of being picked.
/// </summary>
[Serializable]
public class AnimationValuePair
{
    public class AnimationNameComparer : IComparer<AnimationValuePair>
    {
        /// <summary>
        /// Null entries and empty names sort after named ones, and two of them compare equal. Names
        /// compare ignoring case, so "Walk" equals "walk".
        /// </summary>
        public int Compare(AnimationValuePair x, AnimationValuePair y)
        {
            if (x == null || x.animation == string.Empty)
            {
                return (y == null || y.animation == string.Empty) ? 0 : 1;
            }

            if (y == null || y.animation == string.Empty)
            {
                return -1;
            }

            return new CaseInsensitiveComparer().Compare(x.animation, y.animation);
        }
    }

    // The animation name.
    public string animation = string.Empty;
    // The animation probability.
    public float probability = 1f;
}
