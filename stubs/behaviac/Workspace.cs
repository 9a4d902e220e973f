// Stands in for behaviac's Workspace: it runs the exported BehaviorLoaderImplement, finds the trees
// exported as C# classes by name, builds and caches them, and holds the frame clock the wait
// nodes read.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace behaviac
{
    public class Workspace
    {
        /// <summary>
        /// Only exported C# classes are read; there are no tree files.
        /// </summary>
        public enum EFileFormat
        {
            EFF_cs
        }

        private static Workspace ms_instance;

        private readonly Dictionary<string, BehaviorTree> m_trees = new Dictionary<string, BehaviorTree>();
        private BehaviorLoader m_loader;

        /// <summary>
        /// The workspace made or initialised last; the generated nodes load their subtrees here.
        /// </summary>
        public static Workspace Instance
        {
            get
            {
                if (ms_instance == null)
                {
                    ms_instance = new Workspace();
                }
                return ms_instance;
            }
        }

        public Workspace()
        {
            ms_instance = this;
        }

        /// <summary>
        /// Agents are ticked by their owners (btexec); the workspace never ticks them itself.
        /// </summary>
        public bool IsExecAgents { get; set; }

        public EFileFormat FileFormat { get; set; }

        public bool IsInited { get; private set; }

        /// <summary>
        /// Set by the owner every frame; WaitFrames counts it.
        /// </summary>
        public int FrameSinceStartup { get; set; }

        public double TimeSinceStartup { get; set; }

        /// <summary>
        /// Finds behaviac.BehaviorLoaderImplement in the loaded assemblies and runs its Load, which
        /// registers the agent types and members the trees use.
        /// </summary>
        public bool TryInit()
        {
            ms_instance = this;
            if (IsInited)
            {
                return true;
            }

            Type type = FindType("behaviac.BehaviorLoaderImplement");
            if (type == null)
            {
                return false;
            }

            m_loader = (BehaviorLoader)Activator.CreateInstance(type);
            IsInited = m_loader.Load();
            return IsInited;
        }

        /// <summary>
        /// Builds the tree at a path such as "subtree/stDead" from the class
        /// behaviac.bt_subtree_stDead and its static build_behavior_tree, once per path.
        /// Null when no such class exists or the builder fails.
        /// </summary>
        public BehaviorTree LoadBehaviorTree(string relativePath)
        {
            BehaviorTree tree;
            if (m_trees.TryGetValue(relativePath, out tree))
            {
                return tree;
            }

            Type type = FindType("behaviac.bt_" + relativePath.Replace('/', '_').Replace('-', '_'));
            MethodInfo build = type == null ? null : type.GetMethod("build_behavior_tree", BindingFlags.Public | BindingFlags.Static);
            if (build == null)
            {
                return null;
            }

            tree = new BehaviorTree();
            if (!(bool)build.Invoke(null, new object[] { tree }))
            {
                return null;
            }
            m_trees[relativePath] = tree;
            return tree;
        }

        /// <summary>
        /// Forgets the built trees and undoes the loader's registrations.
        /// </summary>
        public void Cleanup()
        {
            m_trees.Clear();
            if (m_loader != null)
            {
                m_loader.UnLoad();
                m_loader = null;
            }
            IsInited = false;
        }

        public void Dispose()
        {
            if (ms_instance == this)
            {
                ms_instance = null;
            }
        }

        private static Type FindType(string fullName)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(fullName);
                if (type != null)
                {
                    return type;
                }
            }
            return null;
        }
    }
}
