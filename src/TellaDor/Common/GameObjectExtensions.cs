/*
 * Reads whether the GameObject itself is active, ignoring its parents' state.
 */
using UnityEngine;

namespace TellaDor.Common
{
    public static class GameObjectExtensions
    {
        public static bool GetActive(this GameObject gameObject)
        {
            return gameObject.activeSelf;
        }
    }
}
