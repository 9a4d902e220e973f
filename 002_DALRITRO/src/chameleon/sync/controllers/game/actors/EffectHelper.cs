/*
 * Static helper that finds a transform by name anywhere below a root, used to locate effect bind
 * points.
 */
using UnityEngine;

using Assets.Target.App.Game.Battle.Configs;

using static Assets.Plugins.MobaEditor.Scripts.Config.HeroConfig;

namespace chameleon.sync.controllers.game.actors
{
    public class EffectHelper : MonoBehaviour
    {
        /// <summary>
        /// Depth-first pre-order search comparing names case-insensitively through ToLower; the
        /// root itself is tested first and the first match wins, while a null root or no match
        /// gives null.
        /// </summary>
        public static Transform FindChildByName(Transform root, string name)
        {
            if (root == null)
            {
                return null;
            }

            if (root.name.ToLower() == name.ToLower())
            {
                return root;
            }

            foreach (Transform child in root)
            {
                Transform find = FindChildByName(child, name);

                if (find != null)
                {
                    return find;
                }
            }

            return null;
        }
    }
}
