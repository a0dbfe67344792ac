// Stand-in for Unity's UnityEngine.LayerMask (not the real engine): a 32-bit set of layers, bit n = layer n.
// The host builds one from an int (1 << layer | ...), as Unity allows.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int m_Mask;

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask = default(LayerMask);
            mask.m_Mask = intVal;
            return mask;
        }
    }
}
