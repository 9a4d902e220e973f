using System;
using System.Collections.Generic;

using UT_UIKit;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UT_Core
{
    /// <summary>
    /// Base for UI windows. It tracks button and toggle listeners so OnFinalize can remove every
    /// one of them.
    /// </summary>
    public class Window : Agent
    {
        protected Module m_module;
        /// <summary>
        /// Each attach's key maps to its own wrapper delegate, so the same delegate can be found
        /// again for RemoveListener.
        /// </summary>
        private Dictionary<Action<Button, object[]>, UnityAction> m_buttonListeners = new Dictionary<Action<Button, object[]>, UnityAction>();
        /// <summary>
        /// Maps each button to its wrapper key, for bulk detaching. A button can hold only one entry
        /// here.
        /// </summary>
        private Dictionary<Button, Action<Button, object[]>> m_buttonEvents = new Dictionary<Button, Action<Button, object[]>>();

        private Dictionary<Action<Toggle, bool, object[]>, UnityAction<bool>> m_toggleListeners = new Dictionary<Action<Toggle, bool, object[]>, UnityAction<bool>>();
        private Dictionary<Toggle, Action<Toggle, bool, object[]>> m_toggleEvents = new Dictionary<Toggle, Action<Toggle, bool, object[]>>();

        public Window()
        {
            // 单机游戏直接new出来的不会执行awake
        }

        /// <summary>
        /// Constructs the window and loads its prefab right away, so the window is parented and
        /// registered by the time it is returned.
        /// </summary>
        public static T Create<T>(string windowName, bool hasAsset, GameObject goParent) where T : Window, new()
        {
            T window = new T();
            window.LoadWindow(windowName, hasAsset, goParent);
            return window;
        }

        public Module module
        {
            set
            {
                m_module = value;
            }
        }

        //----------------------------------
        // 窗体加载
        protected sealed override void OnCreate()
        {
            base.OnCreate();
            if (gameObject != null)
            {
                this.OnInitialize();
            }
            else
            {
                UT_Utility.TDebug.LogError("该窗体脚本尚未关联游戏对象");
            }
        }

        /// <summary>
        /// Sealed, so subclasses must use OnFinalize. That hook runs after the base teardown, and
        /// only when a game object is still attached.
        /// </summary>
        protected sealed override void OnDestroy()
        {
            base.OnDestroy();
            if (gameObject != null)
            {
                this.OnFinalize();
            }
            else
            {
                UT_Utility.TDebug.LogError("该窗体脚本尚未关联游戏对象");
            }
        }

        protected virtual void OnInitialize()
        {
        }

        /// <summary>
        /// Overrides must call this base method, or the tracked button and toggle listeners stay
        /// attached.
        /// </summary>
        protected virtual void OnFinalize()
        {
            // 解除按钮事件绑定
            this.DetachButtons();
            // 解除单选按钮事件绑定
            this.DetachToggles();
        }

        private void OnExchangeData(int id, object data)
        {
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        /// <summary>
        /// The window name is lowercased to form the bundle path
        /// "prefab/windows/&lt;name&gt;&lt;suffix&gt;". A cached prefab is used first. Otherwise
        /// the named prefab is tried, falling back to the generic "prefab/windows/window".
        /// </summary>
        public virtual void LoadWindow(string windowName, bool hasAsset, GameObject goParent)
        {
            string path = string.Format("prefab/windows/{0}{1}", windowName.ToLower(), Resource.bundleSuffix);
            GameObject prefab = TCache.Utilize(path);
            bool isCache = prefab != null;
            // The bundle name is recorded only when caching is supported.
            if (m_supportCache)
            {
                m_bundleName = path;
            }
            if (isCache == false)
            {
                if (hasAsset)
                {
                    prefab = this.LoadAsset<GameObject>(ManifestType.window, path);
                    if (prefab == null)
                    {
                        prefab = this.LoadAsset<GameObject>(ManifestType.window, "prefab/windows/window");
                    }
                }
                else
                {
                    prefab = this.LoadAsset<GameObject>(ManifestType.window, "prefab/windows/window");
                }
            }
            // The window is created under goParent, put on the "UI" layer, then registered as a
            // child of the windows root.
            this.Create(goParent, prefab, windowName, true, false, isCache);
            this.SetLayer("UI");
            Agent.windows.AddChild(this, true);
        }

        //------------------------------------------------------
        // 响应按钮事件
        /// <summary>
        /// 关联按钮单击事件，根控制器
        /// </summary>
        /// <param name="goPath">按钮名称</param>
        /// <param name="call">事件回调</param>
        /// <param name="args">嵌入参数</param>
        public bool AttachButton(GameObject root, string goPath, Action<Button, object[]> call, params object[] args)
        {
            // Returns false and registers nothing when no Button exists at the path.
            Button button = this.GetComponent<Button>(root, goPath);
            if (button != null)
            {
                UnityAction action = null;
                // Each attach gets its own key and wrapper, so call receives the button and args
                // of this attach.
                Action<Button, object[]> key = (b, a) => call(b, a);
                // Dictionary.Add throws when this button is already attached, before any listener
                // is added.
                m_buttonEvents.Add(button, key);
                action = () =>
                {
                    if (call != null)
                    {
                        call(button, args);
                    }
                };
                this.m_buttonListeners.Add(key, action);
                button.onClick.AddListener(action);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 关联按钮单击事件
        /// </summary>
        /// <param name="goPath">按钮名称</param>
        /// <param name="call">事件回调</param>
        /// <param name="args">嵌入参数</param>
        public bool AttachButton(string goPath, Action<Button, object[]> call, params object[] args)
        {
            return this.AttachButton(gameObject, goPath, call, args);
        }
        /// <summary>
        /// 分离按钮单击事件
        /// </summary>
        /// <param name="goPath">按钮名称</param>
        /// <param name="call">事件回调</param>
        public void DetachButton(GameObject root, string goPath, Action<Button, object[]> call)
        {
            Button button = this.GetComponent<Button>(root, goPath);
            UnityAction action = null;
            Action<Button, object[]> key = null;
            // Nothing happens unless both the button and its tracked wrapper are found.
            // Both entries are then removed.
            if ((button != null) && this.m_buttonEvents.TryGetValue(button, out key) && this.m_buttonListeners.TryGetValue(key, out action))
            {
                button.onClick.RemoveListener(action);
                m_buttonEvents.Remove(button);
                m_buttonListeners.Remove(key);
            }
        }
        /// <summary>
        /// 分离按钮单击事件
        /// </summary>
        /// <param name="goPath">按钮名称</param>
        /// <param name="call">事件回调</param>
        public void DetachButton(string goPath, Action<Button, object[]> call)
        {
            this.DetachButton(gameObject, goPath, call);
        }
        /// <summary>
        /// Removes every tracked listener, then forgets all buttons and wrappers, so later attaches
        /// build new wrappers.
        /// </summary>
        public void DetachButtons()
        {
            foreach (KeyValuePair<Button, Action<Button, object[]>> kvp in this.m_buttonEvents)
            {
                UnityAction action;
                if (this.m_buttonListeners.TryGetValue(kvp.Value, out action))
                {
                    kvp.Key.onClick.RemoveListener(action);
                }
            }
            this.m_buttonEvents.Clear();
            this.m_buttonListeners.Clear();
        }

        //------------------------------------------------------
        // 响应单选按钮事件
        /// <summary>
        /// 关联单选按钮切换事件，单选按钮集合的根控制器
        /// </summary>
        /// <param name="goPath">单选按钮集合名称</param>
        /// <param name="call">事件回调</param>
        /// <param name="args">嵌入参数</param>
        public bool AttachToggle(GameObject root, string goPath, Action<Toggle, bool, object[]> call, params object[] args)
        {
            // Returns false and registers nothing when no Toggle exists at the path.
            Toggle toggle = this.GetComponent<Toggle>(root, goPath);
            if (toggle != null)
            {
                UnityAction<bool> action = null;
                // As with buttons, each attach gets its own key and wrapper, with the toggle and
                // args of this attach.
                Action<Toggle, bool, object[]> key = (t, v, a) => call(t, v, a);
                // Dictionary.Add throws when this toggle is already attached, before any listener
                // is added.
                m_toggleEvents.Add(toggle, key);
                action = delegate(bool value)
                {
                    if (call != null)
                    {
                        call(toggle, value, args);
                    }
                };
                this.m_toggleListeners.Add(key, action);
                toggle.onValueChanged.AddListener(action);
                return true;
            }
            return false;
        }
        /// <summary>
        /// 关联单选按钮切换事件
        /// </summary>
        /// <param name="goPath">单选按钮名称</param>
        /// <param name="call">事件回调</param>
        /// <param name="args">嵌入参数</param>
        public bool AttachToggle(string goPath, Action<Toggle, bool, object[]> call, params object[] args)
        {
            return this.AttachToggle(gameObject, goPath, call, args);
        }
        /// <summary>
        /// 分离单选按钮切换事件
        /// </summary>
        /// <param name="goPath">单选按钮名称</param>
        /// <param name="call">事件回调</param>
        public void DetachToggle(GameObject root, string goPath, Action<Toggle, bool, object[]> call)
        {
            Toggle toggle = this.GetComponent<Toggle>(root, goPath);
            UnityAction<bool> action = null;
            Action<Toggle, bool, object[]> key = null;
            // Nothing happens unless both the toggle and its tracked wrapper are found.
            // Both entries are then removed.
            if ((toggle != null) && this.m_toggleEvents.TryGetValue(toggle, out key) && this.m_toggleListeners.TryGetValue(key, out action))
            {
                toggle.onValueChanged.RemoveListener(action);
                m_toggleEvents.Remove(toggle);
                m_toggleListeners.Remove(key);
            }
        }
        /// <summary>
        /// 分离单选按钮切换事件
        /// </summary>
        /// <param name="goPath">单选按钮名称</param>
        /// <param name="call">事件回调</param>
        public void DetachToggle(string goPath, Action<Toggle, bool, object[]> call)
        {
            this.DetachToggle(gameObject, goPath, call);
        }
        /// <summary>
        /// Removes every tracked toggle listener and clears both maps.
        /// </summary>
        public void DetachToggles()
        {
            foreach (KeyValuePair<Toggle, Action<Toggle, bool, object[]>> kvp in m_toggleEvents)
            {
                UnityAction<bool> action;
                if (this.m_toggleListeners.TryGetValue(kvp.Value, out action))
                {
                    kvp.Key.onValueChanged.RemoveListener(action);
                }
            }
            this.m_toggleEvents.Clear();
            this.m_toggleListeners.Clear();
        }

        //------------------------------------------------------
        // 设置文本
        /// <summary>
        /// 设置文本
        /// </summary>
        /// <param name="goRoot">游戏对象的根</param>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="strText">文本内容</param>
        public void SetText(GameObject goRoot, string goPath, string strText)
        {
            // A missing object or missing Text component is ignored silently.
            Text text = this.GetComponent(goRoot, goPath, "Text") as Text;
            if (text != null)
            {
                text.text = strText;
            }
        }
        /// <summary>
        /// 设置文本
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="strText">文本内容</param>
        public void SetText(string goPath, string strText)
        {
            this.SetText(gameObject, goPath, strText);
        }
        /// <summary>
        /// 返回文本内容
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <returns>文本内容</returns>
        public string GetText(GameObject goRoot, string goPath)
        {
            // Returns null, not an empty string, when no Text is found, so callers must check for
            // null.
            Text text = this.GetComponent(goRoot, goPath, "Text") as Text;
            if (text != null)
            {
                return text.text;
            }
            return null;
        }
        /// <summary>
        /// 返回文本内容
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <returns>文本内容</returns>
        public string GetText(string goPath)
        {
            return this.GetText(gameObject, goPath);
        }

        //------------------------------------------------------
        // 设置输入框
        /// <summary>
        /// 设置输入框
        /// </summary>
        /// <param name="goRoot">游戏对象的根</param>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="strText">文本内容</param>
        public void SetInputField(GameObject goRoot, string goPath, string strText)
        {
            InputField input = this.GetComponent(goRoot, goPath, "InputField") as InputField;
            if (input != null)
            {
                input.text = strText;
            }
        }
        /// <summary>
        /// 设置输入框
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="strText">文本内容</param>
        public void SetInputField(string goPath, string strText)
        {
            this.SetInputField(gameObject, goPath, strText);
        }
        /// <summary>
        /// 返回输入框内容
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <returns>输入框内容</returns>
        public string GetInputField(GameObject goRoot, string goPath)
        {
            // Returns null when no InputField is found.
            InputField input = this.GetComponent(goRoot, goPath, "InputField") as InputField;
            if (input != null)
            {
                return input.text;
            }
            return null;
        }
        /// <summary>
        /// 返回输入框内容
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <returns>输入框内容</returns>
        public string GetInputField(string goPath)
        {
            return this.GetInputField(gameObject, goPath);
        }

        //------------------------------------------------------
        // 设置贴图
        /// <summary>
        /// 设置贴图
        /// </summary>
        /// <param name="goRoot">游戏对象的根</param>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="bundleName">贴图路径"</param>
        /// <param name="nativeSize">true:按贴图尺寸设置图片</param>
        public void SetImage(GameObject goRoot, string goPath, string bundleName, string assetName, bool nativeSize = false)
        {
            // A missing Image is ignored. A missing sprite hides the image instead of leaving the
            // old sprite showing.
            Image img = this.GetComponent(goRoot, goPath, "Image") as Image;
            if (img != null)
            {
                Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, bundleName, assetName);
                if (sprite != null)
                {
                    // 图片状态：启用
                    img.enabled = true;
                    // 设置图片
                    img.sprite = sprite;
                    // 按贴图尺寸设置图片
                    if (nativeSize)
                    {
                        img.SetNativeSize();
                    }
                }
                else
                {
                    // 图片状态：禁用
                    img.enabled = false;
                }
            }
        }
        /// <summary>
        /// 设置贴图
        /// </summary>
        /// <param name="goPath">游戏对象的名称</param>
        /// <param name="bundleName">贴图路径"</param>
        /// <param name="nativeSize">true:按贴图尺寸设置图片</param>
        public void SetImage(string goPath, string bundleName, string assetName, bool nativeSize = false)
        {
            this.SetImage(gameObject, goPath, bundleName, assetName, nativeSize);
        }
    }
}
