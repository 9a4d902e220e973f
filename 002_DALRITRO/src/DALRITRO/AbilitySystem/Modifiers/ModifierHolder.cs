/*
 * Keeps a role's modifiers grouped by configuration name, setting their owner and attaching or
 * detaching them as they enter and leave. Adding a modifier whose config lacks the Multiple flag
 * first detaches and drops every modifier already under that name, so such modifiers replace one
 * another instead of stacking. Tick advances each running modifier and removes those that have
 * stopped.
 */
using System;
using System.Collections.Generic;

using DALRITRO.AbilitySystem.Exceptions;
using DALRITRO.Basic.FixNum;
using chameleon.sync.controllers.game.actors.role;

namespace DALRITRO.AbilitySystem.Modifiers
{
    /// <summary>
    /// 驱动器容器，每个角色都会拥有一个实例
    /// </summary>
    public class ModifierHolder<MODIFIER> where MODIFIER : Modifier, new()
    {
        /// <summary>
        /// 已经应用的驱动器
        /// </summary>
        private Dictionary<string, HashSet<MODIFIER>> mNamedModifiers = new Dictionary<string, HashSet<MODIFIER>>();

        public ModifierHolder(LogicRole owner)
        {
            this.Owner = owner;
        }

        /// <summary>
        /// 容器的拥有者
        /// </summary>
        public LogicRole Owner { get; private set; }

        /// <summary>
        /// Sums the set sizes over all names; empty sets left behind by removals add nothing.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;

                foreach (var x in mNamedModifiers)
                {
                    count += x.Value.Count;
                }

                return count;
            }
        }

        //-Prepare modifier
        private void onModifierAdded(MODIFIER modifier)
        {
            // Owner is set before Attach so the attach hook can already reach its role.
            modifier.Owner = this.Owner;
            modifier.Attach();
        }

        //-Cleanup the modifier
        private void onModifierRemoved(MODIFIER modifier)
        {
            modifier.Dettach();
            // Owner is cleared only after Dettach, so a reversing detach hook still has the role.
            modifier.Owner = null;
        }

        //-添加驱动器
        public void AddModifier(MODIFIER modifier)
        {
            HashSet<MODIFIER> set = null;

            if (!mNamedModifiers.TryGetValue(modifier.Config.Name, out set))
            {
                set = new HashSet<MODIFIER>();
                mNamedModifiers[modifier.Config.Name] = set;
            }

            // Example: adding two modifiers for a non-Multiple config named X leaves one, and the
            // first is detached before the second attaches.
            if (!modifier.Config.Attribute.HasFlag(ModifierAttribyteType.Multiple))
            {
                foreach (var x in set)
                {
                    onModifierRemoved(x);
                }

                set.Clear();
            }

            set.Add(modifier);

            onModifierAdded(modifier);
        }

        //-移除驱动器
        public bool RemoveModifier(MODIFIER modifier)
        {
            HashSet<MODIFIER> set = null;

            // The modifier is detached whenever its name group exists, before checking that the
            // set contains it; the return value reflects only the set removal.
            if (mNamedModifiers.TryGetValue(modifier.Config.Name, out set))
            {
                onModifierRemoved(modifier);

                return set.Remove(modifier);
            }

            return false;
        }

        //-根据名称清除
        public int ClearModifierByName(string name)
        {
            int count = 0;

            HashSet<MODIFIER> set = null;

            if (mNamedModifiers.TryGetValue(name, out set))
            {
                count = set.Count;

                foreach (var x in set)
                {
                    onModifierRemoved(x);
                }

                set.Clear();
            }

            return count;
        }

        //-tick status
        public void Tick(Fix delta)
        {
            //-剔除掉已经执行完毕的驱动器
            HashSet<MODIFIER> removes = new HashSet<MODIFIER>();

            // Stopped modifiers are collected and removed after the inner loop, because removing
            // from a HashSet while enumerating it throws.
            foreach (var setX in mNamedModifiers)
            {
                foreach (var modifier in setX.Value)
                {
                    if (modifier.IsRunning)
                    {
                        modifier.Tick(delta);
                    }

                    // Checked after Tick so a modifier that stops during this tick is removed in
                    // the same pass.
                    if (!modifier.IsRunning)
                    {
                        removes.Add(modifier);
                    }
                }

                foreach (var removeModifier in removes)
                {
                    onModifierRemoved(removeModifier);

                    setX.Value.Remove(removeModifier);
                }

                // Cleared per group so the next group starts with an empty list.
                removes.Clear();
            }
        }
    }
}
