/*
 * Runs the open-a-box reward sequence as a two-state window. Showing the window enters request: it
 * sends the unpack request, builds the box and its booth camera in the scene and plays the fall
 * animation, while OnResponse stores the reply. Mask clicks run a one-shot action in
 * m_onClickMask, which each stage arms. After the fall ends and the data is in, a click enters
 * unpack, which opens the box and shows either a hero or an item, and a final click unregisters
 * the module. Scene objects are replaced per stage and destroyed in OnFinalize.
 */
using Assets.Target.App.Game.Battle;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Controllers;
using chameleon.sync.controllers.game.actors.role;
using SC.Network.Http;
using System;
using UnityEngine;
using UnityEngine.UI;
using UT_Action;
using UT_Core;
using UT_Data;
using UT_Modules;

namespace UT_Windows {
    public class UnpackBoxWindow : Window{
        // 状态值
        public enum WindowState : int {
            request,    // 请求奖品
            unpack,     // 开奖
        }

        // 宿主模块
        private UnpackBoxModule m_targetModule;

        // 奖池组件
        private GameObject m_go_layer_box;      // 奖池画布
        private RawImage m_rimg_box;            // 奖池
        private RawImage m_rimg_role;           // 英雄奖品
        private Animator m_ani_role;            // 奖品动画
        // 点数和积分组件
        private GameObject m_go_layer_item;     // 点数积分画布
        private Image m_img_item;               // 物品图片
        private Animator m_ani_item;            // 动画节点
        private Text m_txt_num;                 // 物品数量文本
        // 玩家状态
        private WindowState m_state = WindowState.request;
        // 开箱数据
        private UnpackBoxModule.HitData m_hitData;
        /// <summary>
        /// Both replies stay null until OnResponse; UpdateRequest needs both to be non-null before
        /// it allows unpacking.
        /// </summary>
        private UnpackBoxModule.AddData m_addData;
        /// <summary>
        /// Set in EnterUnpack from the hit item id; GetReward reads its Type and GetRole reads its
        /// value.
        /// </summary>
        private DItem m_itemTable;              // 物品配置表

        // mask按钮回调
        private Action m_onClickMask;
        // 箱子下落定时器
        private TTimer m_timer_box_fall;

        // 奖池模型游戏物体
        private GameObject m_boxBooth;
        // 英雄模型游戏物体
        private GameObject m_roleBooth;
        // 奖池游戏物体
        private GameObject m_boxGo;
        // 奖品游戏物体
        private RoleDisplay m_roleDisplay;

        /// <summary>
        /// Every assignment runs the entry routine, even for the current state, so setting request
        /// again restarts the whole request sequence.
        /// </summary>
        public WindowState State {
            get { return m_state; }
            set {
                m_state = value;
                switch (m_state) {
                    case WindowState.request: {
                        EnterRequest();
                    }
                    break;
                    case WindowState.unpack: {
                        EnterUnpack();
                    }
                    break;
                }
            }
        }

        public UnpackBoxWindow() {

        }

        /// <summary>
        /// The host module is cast to UnpackBoxModule, so this window only works under that module
        /// type.
        /// </summary>
        protected override void OnInitialize() {
            base.OnInitialize();

            // 获取宿主模块
            m_targetModule = (UnpackBoxModule)m_module;

            // 获取奖池组件
            m_go_layer_box = GetGameObject("layer_box");
            m_rimg_box = GetComponent<RawImage>("layer_box/rimg_box");
            m_rimg_role = GetComponent<RawImage>("layer_box/rimg_role");
            m_ani_role = GetComponent<Animator>("layer_box/rimg_role");
            // 获取点数和积分组件
            m_go_layer_item = GetGameObject("layer_item");
            m_img_item = GetComponent<Image>("layer_item/img_item");
            m_ani_item = GetComponent<Animator>("layer_item/img_item");
            m_txt_num = GetComponent<Text>("layer_item/img_item/txt_num");

            // 绑定按钮事件
            AttachButton("btn_mask", OnClick_btn_mask);
        }

        /// <summary>
        /// Destroys every scene object the stages may have left behind; each field is null-checked
        /// because a stage may not have been reached.
        /// </summary>
        protected override void OnFinalize() {
            base.OnFinalize();

            if(m_boxBooth != null) {
                GameObject.Destroy(m_boxBooth);
                m_boxBooth = null;
            }

            if (m_roleBooth != null) {
                GameObject.Destroy(m_roleBooth);
                m_roleBooth = null;
            }

            if(m_boxGo != null) {
                GameObject.Destroy(m_boxGo);
                m_boxGo = null;
            }

            if(m_roleDisplay != null) {
                m_roleDisplay.Relese();
                m_roleDisplay = null;
            }
        }

        protected override void OnShow() {
            base.OnShow();

            // Each show restarts from request, sending a new request and rebuilding the box.
            State = WindowState.request;
        }

        protected override void OnUpdate(float deltaTime) {
            base.OnUpdate(deltaTime);

            switch (State) {
                case WindowState.request: {
                    UpdateRequest();
                }
                break;

                default: {
                }
                break;
            }
        }

        // mask按钮事件
        private void OnClick_btn_mask(Button button, params object[] args) {
            // The action is cleared after it runs, so an armed step runs once even on repeated
            // clicks.
            if (m_onClickMask != null) {
                m_onClickMask();
                m_onClickMask = null;
            }
        }

        // 进入请求状态
        private void EnterRequest() {
            // 清空开奖数据
            m_hitData = null;
            // Both replies are cleared before the new request goes out; the reply can arrive
            // before or after the fall animation, and UpdateRequest waits for both.
            m_addData = null;
            // 请求开奖
            m_targetModule.RequestUnpackBox(OnResponse);

            // 清空回调
            m_onClickMask = null;

            // 重置所有画布的可见性
            m_go_layer_box.SetActive(true);
            m_go_layer_item.SetActive(false);

            // 调整子节点可见性
            m_rimg_box.gameObject.SetActive(true);
            m_rimg_role.gameObject.SetActive(false);

            // 释放旧的奖池模型游戏物体
            if(m_boxBooth != null) {
                GameObject.Destroy(m_boxBooth);
                m_boxBooth = null;
            }

            // 创建奖池模型
            Agent box_booth_agent = Agent.Create<Agent>(ManifestType.hero, "herocommon/prefab/herobooth", "booth_box", Agent.roles.gameObject);
            // The prefab is copied and the temporary agent is destroyed at once, so only the copy
            // remains, owned by this window.
            m_boxBooth = GameObject.Instantiate(box_booth_agent.gameObject);
            box_booth_agent.Destroy();
            m_boxBooth.transform.SetParent(Agent.roles.transform, false);
            // The box booth and the box sit around x = 20, while GetRole uses x = 40, which keeps
            // the two setups apart in the scene.
            m_boxBooth.transform.position = new Vector3(20f, 0f, 0f);
            // 重定向摄像机渲染目标，避免摄像机被摧毁
            Camera box_booth_camera = m_boxBooth.transform.Find("Camera").GetComponent<Camera>();
            // 1 << layer builds a mask that holds only the effect layer; the box is put on that
            // layer below, so this camera draws it into the RawImage's texture.
            box_booth_camera.cullingMask = 1 << LayerMask.NameToLayer("effect");
            box_booth_camera.targetTexture = m_rimg_box.texture as RenderTexture;

            // 释放旧的奖池游戏物体
            if(m_boxGo != null) {
                GameObject.Destroy(m_boxGo);
                m_boxGo = null;
            }

            // 创建奖池实例
            Agent box_agent = Agent.Create<Agent>(ManifestType.effect, "uiroleupgradebox/prefab/box", "box", Agent.roles.gameObject);
            m_boxGo = GameObject.Instantiate(box_agent.gameObject);
            box_agent.Destroy();
            // 设置坐标
            m_boxGo.transform.SetParent(Agent.roles.transform, false);
            m_boxGo.transform.position = new Vector3(20f, 0.5f, 0f);
            m_boxGo.transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            m_boxGo.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_boxGo.layer = LayerMask.NameToLayer("effect");

            // 执行动画
            Animator box_anim = m_boxGo.transform.Find("body").GetComponent<Animator>();
            // The wait uses the duration listed under boxController and fall rather than a value
            // read from the Animator; the timer's callback spawns the landing effect, and
            // UpdateRequest watches the same timer's isEnd.
            box_anim.Play("fall");
            // 获取动画时间
            float duration = DUIAnimation.GetDuration("boxController", "fall");

            // 设置定时器
            m_timer_box_fall = TTimer.Create(duration, null, null, (float pre) =>
            {
                // 创建奖池落地特效实例
                Effect effect = Effect.Create("uiroleupgradebox/prefab/box_fall.assetbundle", m_boxGo.transform, true);
                effect.Play();
            });

            // 将消耗型动作挂接至窗口
            PostAction(m_timer_box_fall);
        }

        // =======================================================
        // 请求开箱回调
        private void OnResponse(UnpackBoxModule.HitData hitData, UnpackBoxModule.AddData addData) {
            m_hitData = hitData;
            m_addData = addData;

            // 如果出错了，弹窗提示
            if(m_hitData == null || m_addData == null) {
                // Either part missing counts as failure: if AlertModule is registered, an alert
                // with language entry 39 and an OK button is shown, and the next mask click closes
                // the window. The null reply also keeps UpdateRequest from arming unpack.
                AlertModule targetAlert = Module.FindModule<AlertModule>();
                if(targetAlert != null) {
                    targetAlert.SetButtonText(AlertModule.AlertButton.Positive, "OK");
                    targetAlert.ShowAlert(Language.GetString(39));
                }
                m_onClickMask = CloseWindow;
            }
        }

        // 更新请求状态
        private void UpdateRequest() {
            // 如果箱子落地动画执行完毕，且已经收到开奖数据，则开箱
            if (m_timer_box_fall != null && m_timer_box_fall.isEnd && m_hitData != null && m_addData != null) {
                m_onClickMask = delegate() {
                    State = WindowState.unpack;
                };
            }
        }

        // 刷新游戏大厅界面
        private void RefreshUI() {
            // Does nothing when no GameLobbyModule is registered.
            GameLobbyModule targetModule = Module.FindModule<GameLobbyModule>();
            if (targetModule != null) {
                targetModule.targetWindow.RefreshUI();
            }
        }

        // 关闭窗口
        private void CloseWindow() {
            // Closing means unregistering the host module rather than hiding this window.
            Module.UnRegisterModule<UnpackBoxModule>();
        }

        /// <summary>
        /// When this is reached through UpdateRequest, m_hitData is non-null, because that step is
        /// only armed after both replies have arrived.
        /// </summary>
        private void EnterUnpack() {
            // 获取物品配置表
            m_itemTable = DItem.GetItem(m_hitData.item_id);

            OpenBox();
        }

        // 奖池开箱
        private void OpenBox() {
            // 执行开奖动画
            Animator box_anim = m_boxGo.transform.Find("body").GetComponent<Animator>();
            box_anim.Play("open");
            // 获取动画时间
            float duration = DUIAnimation.GetDuration("boxController", "open");

            // 设置定时器
            TTimer timer_unpack = TTimer.Create(duration, null, null, (float pre)=> {
                // 显示隐藏游戏物体
                m_rimg_box.gameObject.SetActive(false);

                // 获取奖品
                GetReward();
            });
            // 将消耗型动作挂接至窗口
            PostAction(timer_unpack);
        }

        // 获取奖品
        private void GetReward() {
            // 显示隐藏游戏物体
            bool is_role = m_itemTable.Type == DItem.ItemType.role;
            // The hero image shows only for a role reward; GetItem turns on the item layer
            // instead.
            m_rimg_role.gameObject.SetActive(is_role);
            if (is_role) {
                GetRole();
            }
            else {
                GetItem();
            }
        }

        // 获取英雄
        private void GetRole() {
            // 释放旧的英雄模型游戏物体
            if (m_roleBooth != null) {
                GameObject.Destroy(m_roleBooth);
                m_roleBooth = null;
            }

            // 创建英雄模型
            Agent role_booth_agent = Agent.Create<Agent>(ManifestType.hero, "herocommon/prefab/herobooth", "booth_role", Agent.roles.gameObject);
            // Same copy-then-destroy pattern as the box booth, with a camera limited to the role
            // layer that draws into the hero RawImage.
            m_roleBooth = GameObject.Instantiate(role_booth_agent.gameObject);
            role_booth_agent.Destroy();
            m_roleBooth.transform.SetParent(Agent.roles.transform, false);
            m_roleBooth.transform.position = new Vector3(40f, 0f, 0f);
            // 重定向摄像机渲染目标，避免摄像机被摧毁
            Camera role_booth_camera = m_roleBooth.transform.Find("Camera").GetComponent<Camera>();
            role_booth_camera.cullingMask = 1 << LayerMask.NameToLayer("role");
            role_booth_camera.targetTexture = m_rimg_role.texture as RenderTexture;

            // 释放旧的奖品模型游戏物体
            if (m_roleDisplay != null) {
                m_roleDisplay.Relese();
                m_roleDisplay = null;
            }

            // 创建奖品模型
            int id = m_itemTable.value;
            m_roleDisplay = new RoleDisplay();
            // 通过角色ID获取本地化模型
            m_roleDisplay.Init(null, HeroConfigManager.Instance.GetHeroNameById(id));
            // 设置坐标
            m_roleDisplay.Root.transform.position = new Vector3(40f, 0.3f, 0f);
            m_roleDisplay.Root.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            m_roleDisplay.Root.transform.localRotation = Quaternion.Euler(Vector3.zero);
            // The model shows its Win animation state while Get_hero plays on the image.
            m_roleDisplay.AnimState = RoleAnimState.Win;

            // 执行动画
            m_ani_role.Play("Get_hero");
            // 获取动画时间
            float duration = DUIAnimation.GetDuration("role", "Get_hero");

            // 设置定时器
            TTimer timer_unpackRole = TTimer.Create(duration, null, null, (float pre) =>
            {
                // 执行回调
                if(m_addData.type == DItem.ItemType.role) {
                    // 添加英雄
                    Singleton<HttpClient>.singleton.Session.UserRoles[m_addData.userRole.Id] = m_addData.userRole;
                    RefreshUI();

                    m_onClickMask = CloseWindow;
                }
                else {
                    // When the hit was a role but the grant is another type, the next click plays
                    // Get_hero_change and then shows the grant through GetItem.
                    m_onClickMask = delegate() {
                        m_ani_role.Play("Get_hero_change");
                        GetItem();
                    };
                }
            });
            // 将消耗型动作挂接至窗口
            PostAction(timer_unpackRole);
        }

        // 获取物品
        private void GetItem() {
            // The amount is the hit count times the grant count, for example 5 × 2 = 10.
            float count = m_hitData.item_count * m_addData.count;
            // Types other than point, score and rainbow change nothing in the session and keep the
            // previous sprite.
            switch (m_addData.type) {
                // Points take the amount cast to long, which drops any fraction, so 2.5 adds 2;
                // the icon is the session title's item sprite from the rank bundle.
                case DItem.ItemType.point: {
                    // 增加游戏标题点数
                    Singleton<HttpClient>.singleton.Session.Points += (long)count;

                    // 设置物品图标
                    string windowAssetName = "texture/rank.assetbundle";
                    string assetName = Singleton<HttpClient>.singleton.Session.title.item;
                    Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, windowAssetName, assetName);
                    m_img_item.sprite = sprite;
                }
                break;
                case DItem.ItemType.score: {
                    // 增加游戏标题积分
                    Singleton<HttpClient>.singleton.Session.Score += count;

                    // 设置物品图标
                    string windowAssetName = "texture/selectrole.assetbundle";
                    string assetName = "Mainpanel_Cion";
                    Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, windowAssetName, assetName);
                    m_img_item.sprite = sprite;
                }
                break;
                case DItem.ItemType.rainbow: {
                    // 增加游戏标题彩虹
                    Singleton<HttpClient>.singleton.Session.Rainbow += count;

                    // 设置物品图标
                    string windowAssetName = "texture/selectrole.assetbundle";
                    string assetName = "Mainpanel_Mask";
                    Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, windowAssetName, assetName);
                    m_img_item.sprite = sprite;
                }
                break;
            }

            // 设置物品数量
            m_txt_num.text = string.Format("+{0}", count);

            // 执行动画
            m_go_layer_item.gameObject.SetActive(true);
            // The item layer is turned on here because EnterRequest hides it.
            m_ani_item.Play("Get_item");
            // 获取动画时间
            float duration = DUIAnimation.GetDuration("item", "Get_item");

            // 设置定时器
            TTimer timer_unpackItem = TTimer.Create(duration, null, null, (float pre) => {
                // After the item animation the lobby is refreshed, and the next click closes the
                // window.
                RefreshUI();
                m_onClickMask = CloseWindow;
            });
            // 将消耗型动作挂接至窗口
            PostAction(timer_unpackItem);
        }
    }
}
