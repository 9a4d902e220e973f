/*
 * Binds UI modules to windows and keeps each live module in a static registry keyed by its
 * concrete type. RegisterModule creates at most one module per type, builds its window from the
 * type's WindowAttribute or a plain Window, loads both, and shows or hides the window.
 * UnRegisterModule and Clean tear these down. While Clean walks the registry it raises a counter,
 * so a module unregistered from inside another's OnUnload is only marked pending rather than
 * removed from the dictionary under enumeration. Update calls each module's OnUpdate inside
 * profiler samples.
 */
using System;
using System.Collections.Generic;
using UT_Utility;

namespace UT_Core
{
    /// <summary>
    /// Names the Window subclass that a module's window is created from and whether that window
    /// loads an asset. A null or non-Window type is logged and leaves bindWindow null.
    /// </summary>
    public class WindowAttribute : Attribute
    {
        static Type windowType = typeof(Window);

        private Type m_bindWindw;
        private bool m_hasAsset;

        public WindowAttribute(Type bindWindow, bool hasAsset = true)
        {
            if (bindWindow == null)
            {
                TDebug.LogError("请关联有效的窗体类型!");
                return;
            }

            if (windowType.IsAssignableFrom(bindWindow))
            {
                m_bindWindw = bindWindow;
                m_hasAsset = hasAsset;
            }
            else
                TDebug.LogError("{0}不是窗体类!", bindWindow.Name);
        }

        public Type bindWindow
        {
            get
            {
                return m_bindWindw;
            }
        }

        public bool hasAsset
        {
            get
            {
                return m_hasAsset;
            }
        }
    }

    /// <summary>
    /// Subclasses override OnLoad, OnUpdate and OnUnload; each instance owns the window created for
    /// it at registration.
    /// </summary>
    public class Module
    {
        private string m_name;
        protected Window m_window;

        private static Dictionary<Type, Module> m_moduleList = new Dictionary<Type, Module>();

        public Module()
        { }

        public string name
        {
            get
            {
                return m_name;
            }
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnUpdate(float deltaTime)
        {
        }

        protected virtual void OnUnload()
        {
        }

        /// <summary>
        /// The name is stored before OnLoad runs, so overrides can already read it.
        /// </summary>
        public void LoadModule(string name)
        {
            DALRITRO.Basic.Logging.CriticalEvent.Begin(DALRITRO.Basic.Logging.CriticalEventType.Module, string.Format("Module[{0}].load", name));
            m_name = name;
            OnLoad();
            DALRITRO.Basic.Logging.CriticalEvent.End(DALRITRO.Basic.Logging.CriticalEventType.Module, string.Format("Module[{0}].load", name));
        }

        /// <summary>
        /// The name is cleared only after OnUnload, so overrides still see it.
        /// </summary>
        public void UnloadModule()
        {
            DALRITRO.Basic.Logging.CriticalEvent.Begin(DALRITRO.Basic.Logging.CriticalEventType.Module, string.Format("Module[{0}].unload", m_name));
            OnUnload();
            DALRITRO.Basic.Logging.CriticalEvent.End(DALRITRO.Basic.Logging.CriticalEventType.Module, string.Format("Module[{0}].unload", m_name));
            m_name = string.Empty;
        }

        /// <summary>
        /// A second call for a type that is already registered returns the existing module and
        /// ignores active.
        /// </summary>
        public static T RegisterModule<T>(bool active = false) where T : Module, new()
        {
            var type = typeof(T);
            
            var module = FindModule<T>();
            if(module == null)
            {
                module = new T();
                
                var attribut = Helper.GetAttribute<WindowAttribute>(type, false);
                // Without the attribute the window is a plain Window and hasAsset stays false;
                // with it, the attribute's flag decides.
                bool hasAsset = false;
                if (attribut == null)
                {
                    module.m_window = new Window();
                }
                else
                {
                    module.m_window = Activator.CreateInstance(attribut.bindWindow) as Window;
                    hasAsset = attribut.hasAsset;
                }

                module.m_window.module = module;

                // The module is registered before the window and module are loaded, so FindModule
                // already returns it from inside those calls.
                m_moduleList.Add(type, module);
                // Example: a type named ShopModule gets a window named ShopWindow; every "Module"
                // in the type name is replaced.
                var window = type.Name.Replace("Module", "Window");

                module.m_window.LoadWindow(window, hasAsset, Agent.windows.gameObject);
                module.LoadModule(type.Name);
                if (active)
                {
                    module.m_window.Show();
                }
                else
                    module.m_window.Hide();
            }

            return module;
        }

        /// <summary>
        /// Modules already torn down during a Clean walk; a counter above zero means such a walk is
        /// in progress.
        /// </summary>
        private static HashSet<Module> sPendingRemoveModules = new HashSet<Module>();
        private static int sPendingRemoveLockVal = 0;

        public static bool UnRegisterModule<T>() where T : Module
        {
            var type = typeof(T);

            var module = FindModule<T>();
            // One that Clean has already unloaded counts as gone.
            if (module == null || sPendingRemoveModules.Contains(module))
            {
                return false;
            }

            module.UnloadModule();
            module.m_window.Destroy();

            // Inside Clean the dictionary is being enumerated, so removal is deferred: the module
            // is only marked, Clean skips it, and Clean clears everything at the end.
            if (sPendingRemoveLockVal > 0)
            {
                sPendingRemoveModules.Add(module);
            }
            else
            {
                m_moduleList.Remove(type);
            }
            module.m_window.module = null;
            module.m_window = null;
            return true;
        }

        /// <summary>
        /// Tears down each module still registered, logging it as not unregistered, and then
        /// empties the registry and the pending set.
        /// </summary>
        public static void Clean()
        {
            ++sPendingRemoveLockVal;
            foreach (var module in m_moduleList.Values)
            {
                // Marked as gone first; one that another's OnUnload has unregistered is skipped.
                if (!sPendingRemoveModules.Add(module))
                    continue;
                TDebug.LogError("<color=#FF0000>{0}</color>", string.Format("Module[{0}] should be unregister properly!", module.name));
                module.UnloadModule();
                module.m_window.Destroy();
                module.m_window.module = null;
                module.m_window = null;
            }
            // The counter is lowered before the pending set and registry are cleared, so once
            // Clean returns, UnRegisterModule removes entries directly again.
            --sPendingRemoveLockVal;
            sPendingRemoveModules.Clear();
            m_moduleList.Clear();
        }

        public static T FindModule<T>() where T : Module
        {
            var type = typeof(T);

            Module module;
            m_moduleList.TryGetValue(type, out module);
            return module as T;
        }

        public static void Update(float deltaTime)
        {
            DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Update, "Module.Update");

            Helper.RefreshMapValue(m_moduleList, (module) => {
                DALRITRO.Basic.Logging.SmartProfiler.Instance.BeginSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Module, module.name);
                module.OnUpdate(deltaTime);
                DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Module, module.name);
            });

            DALRITRO.Basic.Logging.SmartProfiler.Instance.EndSample(DALRITRO.Basic.Logging.SmartProfiler.Category.Update, "Module.Update");
        }

        /// <summary>
        /// Returns the name of each registered module in the dictionary's order.
        /// </summary>
        public static List<string> DumpAllRunningModuleDump()
        {
            var modules = m_moduleList.Values;

            return new List<string>(System.Linq.Enumerable.Select(modules, (module) => {
                return module.name;
            }));
        }
    }
}
