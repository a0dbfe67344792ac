// Stand-in for Unity's UnityEngine.Animator (not the real engine): no state machine, it only keeps the parameters it is given.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        // runtime state, not serialized: a copy made by Instantiate starts with no parameters set, as in Unity
        [NonSerialized]
        private Dictionary<string, bool> bools;

        public void SetBool(string name, bool value)
        {
            Bools()[name] = value;
        }

        /// <summary>Sets the trigger parameter; with no state machine to consume it, it stays set (GetBool reads it).</summary>
        public void SetTrigger(string name)
        {
            Bools()[name] = true;
        }

        public bool GetBool(string name)
        {
            bool value;
            return Bools().TryGetValue(name, out value) && value;
        }

        private Dictionary<string, bool> Bools()
        {
            if (bools == null)
            {
                bools = new Dictionary<string, bool>();
            }
            return bools;
        }
    }
}
