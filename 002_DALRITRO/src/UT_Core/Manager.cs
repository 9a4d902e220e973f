/*
 * Keeps one registry per agent type, mapping names to agents, and is reached through
 * Singleton<Manager<T>>. Attach adds or replaces an entry by the game-object name and Detach
 * removes one by the agent's name. The lookups pass over agents whose isCreated is false and log a
 * notice for them. Update runs the shared game-object update once and then each created agent's
 * Update. Clear destroys agents one at a time and empties the map.
 */
using System;
using System.Collections.Generic;
using UT_Utility;
using UnityEngine;

namespace UT_Core
{
    public class Manager<T> : Singleton<Manager<T>> where T : Agent, new()
    {
        protected Dictionary<string, T> m_agentManager = new Dictionary<string, T>();

        /// <summary>
        /// Returns null both for an unknown name and for a registered agent that is not yet
        /// created; only the second case logs.
        /// </summary>
        public T Find(string strName)
        {
            T Agent;
            m_agentManager.TryGetValue(strName, out Agent);
            if (Agent != null && !Agent.isCreated)
            {
                TDebug.Log("<color=#ff0000>该资源尚未创建,请关注!</color>");
                return null;
            }

            return Agent;
        }

        /// <summary>
        /// Entries that are not of type Y are ignored. Once result is set, later values are passed
        /// over, so the first match in RefreshMapValue's visiting order wins.
        /// </summary>
        public Y Find<Y>(Predicate<Y> match) where Y : T
        {
            Y result = null;
            Helper.RefreshMapValue(m_agentManager, (value) =>
            {
                if (result == null)
                {
                    var target = value as Y;
                    if (target != null && !target.isCreated)
                    {
                        TDebug.Log("<color=#ff0000>该资源尚未创建,请关注!</color>");
                        return;
                    }

                    if (target != null && match(target))
                    {
                        result = target;
                        return;
                    }
                }
            });

            return (Y)result;
        }

        /// <summary>
        /// Entries that are not of type Y are skipped silently; ones of type Y that are not yet
        /// created are logged and skipped.
        /// </summary>
        public List<Y> FindAll<Y>(Predicate<Y> match) where Y : T
        {
            List<Y> result = new List<Y>();
            Helper.RefreshMapValue(m_agentManager, (value) =>
            {
                var target = value as Y;
                if (target != null && !target.isCreated)
                {
                    TDebug.Log("<color=#ff0000>该资源尚未创建,请关注!</color>");
                    return;
                }

                if (target != null && match(target))
                {
                    result.Add(target);
                }
            });

            return result;
        }

        /// <summary>
        /// Only forwards to the agent's own Destroy; this method does not touch the map itself.
        /// </summary>
        public bool Destroy(T agent)
        {
            if (agent != null)
                return agent.Destroy();

            return false;
        }
                
        /// <summary>
        /// Removes by agent.name, while Attach adds by gameObject.name. An agent that is not yet
        /// created is never removed here.
        /// </summary>
        public bool Detach(T agent)
        {
            if (agent != null && agent.isCreated)
                return m_agentManager.Remove(agent.name);
            
            return false;
        }

        /// <summary>
        /// A second agent with the same game-object name replaces the first in the map without
        /// destroying it.
        /// </summary>
        public void Attach(T agent)
        {
            if (agent != null && agent.gameObject != null)
            {
                T exist;
                if (m_agentManager.TryGetValue(agent.gameObject.name, out exist))
                    m_agentManager[agent.gameObject.name] = agent;
                else
                    m_agentManager.Add(agent.gameObject.name, agent);
            }
            else
                TDebug.LogError("当前脚本无效,请检查!");
        }

        public void RemoveRange(params T[] array)
        {
            foreach (var value in array)
            {
                Destroy(value);
            }
        }

        public void RemoveRange(params string[] array)
        {
            foreach (var value in array)
            {
                var target = Find(value);
                Destroy(target);
            }
        }

        /// <summary>
        /// Each pass destroys the first value and, on success, breaks out to read the live Values
        /// collection again, so the while loop ends once successful destroys have emptied the map.
        /// The first Destroy that returns false logs the count still left and clears the map
        /// without destroying the rest.
        /// </summary>
        public void Clear()
        {
            var collection = m_agentManager.Values;
            var total = m_agentManager.Count;
            TDebug.Log("<color=#ffff00>准备清空脚本对象,共[<color=#ff0000>{0}</color>]</color>", total);
            while (collection.Count != 0)
            {
                foreach (var value in collection)
                {
                    if (Destroy(value))
                        break;

                    TDebug.Log("<color=#ff0000>还有[<color=#00ff00>{0}</color>]个尚未释放,请检查</color>", collection.Count);
                    m_agentManager.Clear();
                    return;
                }
            }

            TDebug.Log("<color=#00ff00>已清空脚本对象,共[<color=#ff0000>{0}</color>]</color>", total);
        }

        /// <summary>
        /// Agent.UpdateGameObject runs before any agent's own Update, and agents that are not yet
        /// created are skipped; one profiler sample covers both steps.
        /// </summary>
        public void Update(float deltaTime)
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Update, "Manager.Update");
            Agent.UpdateGameObject(deltaTime);

            Helper.RefreshMapValue(m_agentManager, (agent) =>
            {
                if (agent.isCreated)
                    agent.Update(deltaTime);
            });
            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Update, "Manager.Update");
        }
    }
}
