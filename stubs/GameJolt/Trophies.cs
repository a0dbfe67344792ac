// Stand-in for the Game Jolt API's GameJolt.API.Trophies (not the real package): no server; answers at once from an in-memory trophy table that the host fills.
using System;
using System.Collections.Generic;
using GameJolt.API.Objects;

namespace GameJolt.API
{
    public static class Trophies
    {
        /// <summary>Host-side (not part of the Game Jolt API): the server's trophies by ID; emptied when the host resets.</summary>
        public static readonly Dictionary<int, Trophy> Table = new Dictionary<int, Trophy>();

        static Trophies()
        {
            UnityEngine.Host.Resetting += Table.Clear;
        }

        /// <summary>Host-side (not part of the Game Jolt API): adds or replaces a trophy in the table.</summary>
        public static void AddTrophy(Trophy trophy)
        {
            Table[trophy.ID] = trophy;
        }

        /// <summary>Answers the trophy with that ID, or null when the server has none.</summary>
        public static void Get(int id, Action<Trophy> callback)
        {
            Trophy trophy;
            Table.TryGetValue(id, out trophy);
            if (callback != null)
            {
                callback(trophy);
            }
        }

        /// <summary>Marks a known trophy unlocked and answers true; answers false for an unknown ID.</summary>
        public static void Unlock(int id, Action<bool> callback)
        {
            Trophy trophy;
            bool known = Table.TryGetValue(id, out trophy);
            if (known)
            {
                trophy.Unlocked = true;
            }
            if (callback != null)
            {
                callback(known);
            }
        }
    }
}
