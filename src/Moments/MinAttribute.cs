/*
 * Unity property attribute holding one float lower bound, set at construction.
 */
using UnityEngine;

namespace Moments
{
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
