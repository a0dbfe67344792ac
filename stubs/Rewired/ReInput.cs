// Stand-in for Rewired's ReInput (not the real package): the players and the action table; keeps every player's button edges at the end of each host frame.
using System.Collections.Generic;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private static readonly Dictionary<int, Player> playerTable = new Dictionary<int, Player>();
        private static readonly Dictionary<string, InputAction> actionTable = new Dictionary<string, InputAction>();

        static ReInput()
        {
            Host.FrameEnded += EndFrame;
            Host.Resetting += Clear;
        }

        public static PlayerHelper players { get; } = new PlayerHelper();

        public static MappingHelper mapping { get; } = new MappingHelper();

        /// <summary>The action of that name, made known the first time the host values or binds it.</summary>
        internal static InputAction DefineAction(string name)
        {
            InputAction action;
            if (!actionTable.TryGetValue(name, out action))
            {
                action = new InputAction(actionTable.Count, name);
                actionTable.Add(name, action);
            }
            return action;
        }

        private static void EndFrame()
        {
            foreach (Player player in playerTable.Values)
            {
                player.EndFrame();
            }
        }

        private static void Clear()
        {
            playerTable.Clear();
            actionTable.Clear();
        }

        public sealed class PlayerHelper
        {
            internal PlayerHelper()
            {
            }

            /// <summary>One player per id, made on first request.</summary>
            public Player GetPlayer(int playerId)
            {
                Player player;
                if (!playerTable.TryGetValue(playerId, out player))
                {
                    player = new Player();
                    playerTable.Add(playerId, player);
                }
                return player;
            }
        }

        public sealed class MappingHelper
        {
            internal MappingHelper()
            {
            }

            /// <summary>The action of that name, or null when the host has never valued or bound it.</summary>
            public InputAction GetAction(string actionName)
            {
                InputAction action;
                actionTable.TryGetValue(actionName, out action);
                return action;
            }
        }
    }
}
