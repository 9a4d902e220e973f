/*
 * Runs the game lobby screen by splitting it into seven layer objects, each binding its buttons
 * and texts under fixed node paths and drawing from the shared HTTP session. The window creates
 * the layers on initialize, then forwards every finalize, show, hide and update call to each of
 * them in one fixed order. Layers reach one another through the window: the switch layer shows or
 * hides the match-map, role-select and box layers and reads the box cost. The match-map layer owns
 * a role preview drawn into a UI texture and two map slots that request map data through the
 * module.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Data;
using UT_Modules;
using SC.Network.Http;
using SC.Network;
using UT_Action;
using Assets.Target.Common.Tools;
using DALRITRO.Basic.Trackers;
using Assets.Target.App.Game.Battle.Configs;
using Assets.Target.App.Game.Modules;
using chameleon.sync.controllers.game.actors.role;
using Assets.Target.App.Game.Network;
using HttpClient = SC.Network.Http.HttpClient;
using Assets.Target.App.Game.Utils;

namespace UT_Windows
{
    /// <summary>
    /// Holds one instance of each layer. The fields stay null until OnInitialize runs, so nothing
    /// may call into a layer before that.
    /// </summary>
    public class GameLobbyWindow : UT_Core.Window
    {
        public LayerUser layerUser;
        public LayerTrophy layerTrophy;
        public LayerResources layerResources;
        public LayerSwitch layerSwitch;
        public LayerMatchMap layerMatchMap;
        public LayerSelectRole layerSelectRole;
        public LayerBox layerBox;

        protected override void OnInitialize()
        {
            base.OnInitialize();
            // Layer constructors only look up nodes and attach buttons, and none of them reads
            // another layer, so this order matters only for the later show and update calls.
            layerUser = new LayerUser(m_module, this);
            layerTrophy = new LayerTrophy(m_module, this);
            layerResources = new LayerResources(m_module, this);
            layerSwitch = new LayerSwitch(m_module, this);
            layerMatchMap = new LayerMatchMap(m_module, this);
            layerSelectRole = new LayerSelectRole(m_module, this);
            layerBox = new LayerBox(m_module, this);
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
            layerUser.OnFinalize();
            layerTrophy.OnFinalize();
            layerResources.OnFinalize();
            layerSwitch.OnFinalize();
            layerMatchMap.OnFinalize();
            layerSelectRole.OnFinalize();
            layerBox.OnFinalize();
        }

        protected override void OnShow()
        {
            base.OnShow();
            // The order here matters. layerSwitch.OnShow already sets the match-map, role-select
            // and box layers visible or hidden. The later OnShow calls of the role-select and box
            // layers then hide those layers again in simple mode.
            layerUser.OnShow();
            layerTrophy.OnShow();
            layerResources.OnShow();
            layerSwitch.OnShow();
            layerMatchMap.OnShow();
            layerSelectRole.OnShow();
            layerBox.OnShow();

            // Audio is stopped and started twice in a row, which leaves battle_field_out as the
            // last track requested.
            GameModule gameModule = UT_Core.Module.FindModule<GameModule>();
            gameModule.StopAudio();
            gameModule.PlayAudio(EMusic.battle_field_in);
            gameModule.StopAudio();
            gameModule.PlayAudio(EMusic.battle_field_out);
        }

        protected override void OnHide()
        {
            base.OnHide();
            layerUser.OnHide();
            layerTrophy.OnHide();
            layerResources.OnHide();
            layerSwitch.OnHide();
            layerMatchMap.OnHide();
            layerSelectRole.OnHide();
            layerBox.OnHide();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);
            layerUser.OnUpdate(deltaTime);
            layerTrophy.OnUpdate(deltaTime);
            layerResources.OnUpdate(deltaTime);
            layerSwitch.OnUpdate(deltaTime);
            layerMatchMap.OnUpdate(deltaTime);
            layerSelectRole.OnUpdate(deltaTime);
            layerBox.OnUpdate(deltaTime);
        }

        /// <summary>
        /// Redraws every layer except the match map, whose slots refresh through their own map
        /// requests and timers.
        /// </summary>
        public void RefreshUI()
        {
            layerUser.UpdateNickname();
            layerTrophy.UpdatePoints();
            layerResources.UpdateResources();
            layerSwitch.UpdateTip();
            layerSelectRole.RefreshUI();
            layerBox.RefreshUI();
        }

        /// <summary>
        /// Toggles the named scene light, but only if that object exists and carries a Light. The
        /// match-map layer turns it off while its role preview is shown, and back on when the layer
        /// hides or finalizes.
        /// </summary>
        private void EnableEnvironmentLight(bool enable)
        {
            Light light = GameObject.Find("灯光")?.GetComponent<Light>();
            if (light != null)
            {
                light.enabled = enable;
            }
        }

        /// <summary>
        /// Base for the lobby layers. It casts the generic module and window to the lobby types
        /// once, so building a layer with any other module or window type throws
        /// InvalidCastException at construction. The lifecycle hooks are empty, so each layer
        /// overrides only the ones it needs.
        /// </summary>
        public class LayerBase
        {
            public GameLobbyModule targetModule;
            public GameLobbyWindow targetWindow;

            public LayerBase(Module module, Window window)
            {
                targetModule = (GameLobbyModule)module;
                targetWindow = (GameLobbyWindow)window;
            }

            public virtual void OnFinalize() { }
            public virtual void OnShow() { }
            public virtual void OnHide() { }
            public virtual void OnUpdate(float deltaTime) { }

            /// <summary>
            /// Attaches the click handler first and then shows or hides the button. If no node
            /// exists at the path, the visibility step is skipped.
            /// </summary>
            protected void InitButton(string path, bool visible, Action<Button, object[]> call)
            {
                targetWindow.AttachButton(path, call);
                GameObject button = targetWindow.GetGameObject(path);
                if (null != button)
                {
                    button.SetActive(visible);
                }
            }
        }

        public class LayerUser : LayerBase
        {
            public LayerUser(Module module, Window window) : base(module, window)
            {
                // In simple mode the name panel gets no click handler, so it cannot open the
                // rename dialog.
                if (!DebugToggles.SimpleMode)
                {
                    targetWindow.AttachButton("layer_user/btn_bg", OnClick_btn_bg);
                }
                InitButton("layer_user/btn_FAQ", !DebugToggles.SimpleMode, OnClick_btn_FAQ);
                // The feedback and Facebook login buttons are wired up but always start hidden.
                // Only the FAQ button's visibility depends on simple mode.
                InitButton("layer_user/btn_Feedback", false, OnClick_btn_Feedback);
                InitButton("layer_user/btn_FacebookLogin", false, OnClick_btn_FacebookLogin);
            }

            public override void OnShow()
            {
                base.OnShow();
                UpdateNickname();
            }

            private void OnClick_btn_bg(Button button, object[] args)
            {
                targetModule.ShowChangeName();
            }

            private void OnClick_btn_FAQ(Button button, object[] args)
            {
                // The help request is tagged with this module's name, and the feedback button uses
                // the same tag.
                HelpShiftHelper.Instance.ShowFAQWithTag(targetModule.name);
            }

            private void OnClick_btn_Feedback(Button button, object[] args)
            {
                HelpShiftHelper.Instance.ShowConversationWithTag(targetModule.name);
            }

            private void OnClick_btn_FacebookLogin(Button button, object[] args)
            {
                FacebookAgent.singleton.Login();
            }

            public void UpdateNickname()
            {
                // Reads the nickname straight from the HTTP session, so it shows whatever the
                // session holds at call time.
                targetWindow.SetText("layer_user/txt_name", HttpClient.singleton.Session.Nickname);
            }
        }

        public class LayerTrophy : LayerBase
        {
            public LayerTrophy(Module module, Window window) : base(module, window)
            {
                targetWindow.AttachButton("layer_trophy/btn_bg", OnClick_btn_bg);
            }

            public override void OnShow()
            {
                base.OnShow();
                // Simple mode hides the whole trophy panel, but the points are still written into
                // it below.
                if (DebugToggles.SimpleMode)
                {
                    targetWindow.transform.Find("layer_trophy").gameObject.SetActive(false);
                }

                UpdatePoints();
            }

            private void OnClick_btn_bg(Button button, object[] args)
            {
                targetModule.ShowRank();
            }

            public void UpdatePoints()
            {
                targetWindow.SetText("layer_trophy/txt_trophy", HttpClient.singleton.Session.Points.ToString());
                // The trophy icon is loaded from the rank asset bundle, using the name held in the
                // session's title item.
                targetWindow.SetImage("layer_trophy/img_trophy", "texture/rank.assetbundle", HttpClient.singleton.Session.title.item, false);
            }
        }

        public class LayerResources : LayerBase
        {
            public LayerResources(Module module, Window window) : base(module, window) { }

            public override void OnShow()
            {
                base.OnShow();

                if (DebugToggles.SimpleMode)
                {
                    targetWindow.transform.Find("layer_resources").gameObject.SetActive(false);
                }

                UpdateResources();
            }

            public void UpdateResources()
            {
                // The spray-can count comes from Rainbow and the coin count from Score. Score is
                // also the value compared with the box cost in LayerSwitch and LayerBox.
                targetWindow.SetText("layer_resources/txt_mark", HttpClient.singleton.Session.Rainbow.ToString());
                targetWindow.SetText("layer_resources/txt_coin", HttpClient.singleton.Session.Score.ToString());
            }
        }

        public class LayerSwitch : LayerBase
        {
            /// <summary>
            /// References to the two tab buttons. The active tab is drawn at full scale and the
            /// other at m_smallScale.
            /// </summary>
            RectTransform m_rt_matchMap;
            RectTransform m_rt_selectRole;
            GameObject m_go_img_tip;
            Text m_txt_tip;
            GameObject m_go_hand;

            /// <summary>
            /// Scale for the inactive tab. For example, a 100-pixel-wide button draws 80 pixels
            /// wide, and z stays 1.
            /// </summary>
            Vector3 m_smallScale = new Vector3(0.8f, 0.8f, 1f);

            public LayerSwitch(Module module, Window window) : base(module, window)
            {
                string path;
                path= "layer_switch/btn_matchMap";
                m_rt_matchMap = targetWindow.GetComponent<RectTransform>(path);
                targetWindow.AttachButton(path, OnClick_btn_matchMap);
                
                path = "layer_switch/btn_selectRole";
                m_rt_selectRole = targetWindow.GetComponent<RectTransform>(path);
                targetWindow.AttachButton(path, OnClick_btn_selectRole);

                path = "layer_switch/btn_selectRole/img_tip";
                m_go_img_tip = targetWindow.GetGameObject(path);
                
                path = "layer_switch/btn_selectRole/img_tip/txt_tip";
                m_txt_tip = targetWindow.GetComponent<Text>(path);

                path = "layer_switch/btn_selectRole/hand";
                m_go_hand = targetWindow.GetGameObject(path);
            }

            public override void OnShow()
            {
                base.OnShow();
                if (DebugToggles.SimpleMode)
                {
                    targetWindow.transform.Find("layer_switch").gameObject.SetActive(false);
                }

                // Each show starts on the match-map tab, which also sets the other layers'
                // visibility and the tip.
                OnClick_btn_matchMap();
            }

            /// <summary>
            /// Match-map tab: the role-select and box layers are hidden together. UpdateTip runs
            /// last because its hand check reads layerSelectRole.Visible.
            /// </summary>
            private void OnClick_btn_matchMap()
            {
                m_rt_matchMap.localScale = Vector3.one;
                m_rt_selectRole.localScale = m_smallScale;
                targetWindow.layerMatchMap.Visible = true;
                targetWindow.layerSelectRole.Visible = false;
                targetWindow.layerBox.Visible = false;
                UpdateTip();
            }
            private void OnClick_btn_matchMap(Button button, object[] args)
            {
                OnClick_btn_matchMap();
            }

            /// <summary>
            /// Role tab: the box layer is shown only alongside role selection. Visibility is set
            /// before UpdateTip for the same reason as on the match-map tab.
            /// </summary>
            private void OnClick_btn_selectRole(Button button, object[] args)
            {
                m_rt_matchMap.localScale = m_smallScale;
                m_rt_selectRole.localScale = Vector3.one;
                targetWindow.layerMatchMap.Visible = false;
                targetWindow.layerSelectRole.Visible = true;
                targetWindow.layerBox.Visible = true;
                UpdateTip();
            }

            /// <summary>
            /// Counts pending actions for the badge on the role tab. It adds at most one for roles,
            /// because the loop stops at the first role with any affordable upgrade, plus one when
            /// the box is affordable, so the badge reads 0, 1 or 2. Example: one upgradable role
            /// with Score 150 gives 2; no upgrades with Score 99 gives 0 and hides the badge.
            /// </summary>
            public void UpdateTip()
            {
                int counter = 0;
                foreach (var role in HttpClient.singleton.Session.UserRoles.Values)
                {
                    bool canHealthUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Health, role.Roleid);
                    bool canAttackUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Attack, role.Roleid);
                    bool canPowerUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Power, role.Roleid);
                    if (canHealthUpgrade || canAttackUpgrade || canPowerUpgrade)
                    {
                        ++counter;
                        break;
                    }
                }
                if (HttpClient.singleton.Session.Score >= LayerBox.COST_COIN)
                {
                    ++counter;
                }

                m_go_img_tip.SetActive(counter > 0);
                m_txt_tip.text = counter.ToString();

                // The pointing hand shows only when three things hold: the box is affordable, it
                // has never been unpacked (UnpackBox stays at or below zero until LayerBox sets it
                // to 1), and the role tab is not open.
                m_go_hand.SetActive(HttpClient.singleton.Session.Score >= LayerBox.COST_COIN && PlayerPrefsHelper.UnpackBox <= 0 && !targetWindow.layerSelectRole.Visible);
            }
        }

        public class LayerMatchMap : LayerBase
        {
            const string ROLE_PATH = "layer_matchMap/layer_role/";
            const string MAP_PATH = "layer_matchMap/layer_map/";

            GameObject m_gameObject;
            RawImage m_rimg_role;
            Button m_btn_fight;
            /// <summary>
            /// Two map slots with indexes 0 and 1. Slot 0 starts chosen.
            /// </summary>
            MapPos[] m_posArray;

            /// <summary>
            /// m_roleBooth is the instantiated booth holding the preview camera, and m_roleDisplay
            /// is the character model. Both are rebuilt on show and released on hide or finalize.
            /// m_roleLock is true when the user owns no role of the shown profession.
            /// </summary>
            GameObject m_roleBooth;
            RoleDisplay m_roleDisplay;
            bool m_roleLock;

            public LayerMatchMap(Module module, Window window) : base(module, window)
            {
                m_gameObject = targetWindow.GetGameObject("layer_matchMap");
                
                m_rimg_role = targetWindow.GetComponent<RawImage>("layer_matchMap/layer_role/rimg_role");
                targetWindow.AttachButton("layer_matchMap/layer_role/btn_roleSwitch", OnClick_btn_roleSwitch);

                if (DebugToggles.SimpleMode)
                {
                    targetWindow.transform.Find("layer_matchMap/layer_role/btn_roleSwitch").gameObject.SetActive(false);
                }

                m_btn_fight = targetWindow.GetComponent<Button>("layer_matchMap/btn_fight");
                targetWindow.AttachButton("layer_matchMap/btn_fight", OnClick_btn_fight);

                // The slot index doubles as the position matched against each UserMap.Pos and as
                // the pos_{n} suffix in the slot's node path.
                m_posArray = new MapPos[2];
                for (int i = 0; i < m_posArray.Length; ++i)
                {
                    m_posArray[i] = new MapPos(this, i, OnChoosePos);
                    m_posArray[i].IsChoose = i == 0;
                }

                if (DebugToggles.SimpleMode)
                {
                    targetWindow.transform.Find(MAP_PATH).gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// ChoosePosId and ChooseMapId stay 0 until a slot is clicked, matching slot 0 being
            /// marked as chosen at construction.
            /// </summary>
            public int Profession { get; private set; }
            public int ChoosePosId { get; private set; }
            public int ChooseMapId { get; private set; }

            public bool Visible
            {
                get => m_gameObject.activeSelf;

                set
                {
                    bool isVisible = value;
                    m_gameObject.SetActive(isVisible);
                    // The light is turned off and the booth camera is created before ChangeRole
                    // adds the model that the camera renders.
                    if (isVisible)
                    {
                        targetWindow.EnableEnvironmentLight(false);
                        LoadRoleCamera();

                        // The default profession is 2 unless the battle room session holds a
                        // non-zero one. For example, a session profession of 1 shows profession 1,
                        // and 0 shows 2.
                        Profession = 2;
                        if (BattleRoomAgent.singleton.Session.Profession != 0)
                        {
                            Profession = BattleRoomAgent.singleton.Session.Profession;
                        }
                        ChangeRole(Profession);

                        targetModule.DoUpdateUserProfile();

                        // The slots are first drawn from whatever map data the session already
                        // holds. Then a fresh request is sent with no delay, and its reply runs
                        // OnResponseUserMap again.
                        OnResponseUserMap();
                        DoRequestUserMap(0);
                    }
                    else
                    {
                        // Hiding destroys the booth and releases the model, then restores the
                        // scene light.
                        if (m_roleBooth != null)
                        {
                            GameObject.Destroy(m_roleBooth);
                            m_roleBooth = null;
                        }

                        if (m_roleDisplay != null)
                        {
                            m_roleDisplay.Relese();
                            m_roleDisplay = null;
                        }

                        targetWindow.EnableEnvironmentLight(true);
                    }
                }
            }

            public override void OnFinalize()
            {
                base.OnFinalize();
                // Clearing the slot array makes any later TraversePos call do nothing, including
                // one from a map reply arriving after finalize.
                m_posArray = null;

                if (m_roleBooth != null)
                {
                    GameObject.Destroy(m_roleBooth);
                    m_roleBooth = null;
                }

                if (m_roleDisplay != null)
                {
                    m_roleDisplay.Relese();
                    m_roleDisplay = null;
                }

                targetWindow.EnableEnvironmentLight(true);
            }

            public override void OnUpdate(float deltaTime)
            {
                base.OnUpdate(deltaTime);
                
                // Each slot advances its own lock and refresh countdowns every frame.
                TraversePos((pos, index) =>
                {
                    pos.Update(deltaTime);
                });
            }

            /// <summary>
            /// Runs the action on each slot along with its index. It does nothing if either the
            /// action or the array is null.
            /// </summary>
            private void TraversePos(Action<MapPos, int> action)
            {
                if (action == null || m_posArray == null)
                {
                    return;
                }

                for (int i = 0; i < m_posArray.Length; ++i)
                {
                    action.Invoke(m_posArray[i], i);
                }
            }

            /// <summary>
            /// Records the click and stores the slot and its map. It then marks only that slot as
            /// chosen and clears the mark on the others.
            /// </summary>
            private void OnChoosePos(int id, int mapid)
            {
                GMTracker.Create(GMTracker.CategoryType.Battle)
                .AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK)
                .AppendSegment("choosePos")
                .AppendSegment(id.ToString())
                .Send();

                ChoosePosId = id;
                ChooseMapId = mapid;
                TraversePos((pos, index) =>
                {
                    pos.IsChoose = ChoosePosId == index;
                });
            }

            /// <summary>
            /// A positive delay wraps the request in a timer posted to the window; zero or less
            /// sends it at once. Either way the reply comes back through OnResponseUserMap.
            /// </summary>
            private void DoRequestUserMap(float delay)
            {
                if (delay > 0)
                {
                    TAction[] actions = new TAction[1];
                    actions[0] = TTimer.Create(delay, null, null, (pre) =>
                    {
                        targetModule.DoRequestUserMap(OnResponseUserMap);
                    });
                    targetWindow.PostAction(actions);
                }
                else
                {
                    targetModule.DoRequestUserMap(OnResponseUserMap);
                }
            }

            /// <summary>
            /// Rebuilds slot state from the session in four steps: apply locks, handle missing
            /// data, retry when the data is incomplete or expired, and finally hand each slot its
            /// map.
            /// </summary>
            private void OnResponseUserMap()
            {
                {
                    // Slot 1 stays locked while the span to registration time plus 8 hours is
                    // positive, while slot 0 is never locked. For example, a user registered at
                    // 10:00 UTC sees slot 1 locked until 18:00 UTC.
                    DateTime regTime = TimeHelper.Timestamp2DateTime(HttpClient.singleton.Session.Regtime);
                    DateTime unlockTime = regTime.AddHours(8);
                    TimeSpan span = TimeHelper.ReduceUtcNow(unlockTime);
                    bool isLock = span.Ticks > 0;
                    TraversePos((pos, index) =>
                    {
                        if (index == 0)
                        {
                            pos.SetLock(false);
                        }
                        else
                        {
                            pos.SetLock(isLock, unlockTime);
                        }
                    });
                }

                HttpSession.UserMap[] dataArray = HttpClient.singleton.Session.UserMaps;
                if (dataArray == null)
                {
                    // With no map list, every slot's data is cleared and no retry is scheduled.
                    TraversePos((pos, index) =>
                    {
                        pos.SetData(null);
                    });
                    return;
                }

                {
                    // Fewer maps than unlocked slots is treated as incomplete data. For example, 2
                    // unlocked slots and 1 map schedules a new request after a delay of 3 and
                    // stops here.
                    int unlockCounter = 0;
                    TraversePos((pos, index) =>
                    {
                        if (!pos.IsLock)
                        {
                            unlockCounter++;
                        }
                    });
                    if (dataArray.Length < unlockCounter)
                    {
                        DoRequestUserMap(3);
                        return;
                    }
                }

                // Any map whose end time has already passed also triggers a retry after 3. An
                // EndTime of 0 or less skips this check for that map.
                for (int i = 0; i < dataArray.Length; ++i)
                {
                    HttpSession.UserMap item = dataArray[i];
                    if (item.EndTime > 0)
                    {
                        DateTime endTime = TimeHelper.Timestamp2DateTime(item.EndTime);
                        if (TimeHelper.ReduceUtcNow(endTime).Ticks <= 0)
                        {
                            DoRequestUserMap(3);
                            return;
                        }
                    }
                }

                // Each slot takes the first non-null map whose Pos equals its index, or null if
                // none matches. Maps with any other Pos are ignored.
                TraversePos((pos, index) =>
                {
                    HttpSession.UserMap userMap = null;
                    for (int i = 0; i < dataArray.Length; ++i)
                    {
                        if (dataArray[i] != null && dataArray[i].Pos == index)
                        {
                            userMap = dataArray[i];
                            break;
                        }
                    }

                    pos.SetData(userMap);
                });
            }

            private void OnClick_btn_roleSwitch(Button button, object[] args)
            {
                GMTracker.Create(GMTracker.CategoryType.Battle)
                .AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK)
                .AppendSegment("roleSwitch")
                .Send();

                // Toggles between professions 1 and 2; any other current value switches to 1.
                if (Profession == 1)
                {
                    Profession = 2;
                }
                else
                {
                    Profession = 1;
                }
                ChangeRole(Profession);
            }

            private void OnClick_btn_fight(Button button, object[] args)
            {
                // A locked role blocks matchmaking and shows an alert instead.
                if (m_roleLock)
                {
                    GMTracker.Create(GMTracker.CategoryType.Battle)
                    .AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK)
                    .AppendSegment("matchRoleLock")
                    .Send();

                    AlertModule alert = Module.FindModule<AlertModule>();
                    if (alert != null)
                    {
                        alert.SetButtonText(AlertModule.AlertButton.Positive, "Okay");
                        alert.ShowAlert("Please select other Graffiti Stars to get more spray cans to unlock this Star.");
                    }
                }
                else
                {
                    GMTracker.Create(GMTracker.CategoryType.Battle)
                    .AppendSegment(GMTracker.SEGMENT_BATTLE_PVP_INPUT_CLICK)
                    .AppendSegment("match")
                    .Send();

                    // The fight button is disabled after a match is requested, so only a later
                    // SetFightButtonEnable(true) lets it be clicked again.
                    targetModule.DoMatch();
                    SetFightButtonEnable(false);
                }
            }

            public void SetFightButtonEnable(bool enabled)
            {
                m_btn_fight.enabled = enabled;
            }

            /// <summary>
            /// Replaces any existing booth. A booth agent is loaded from the hero manifest, copied,
            /// and then destroyed, so only the copy under the roles root remains.
            /// </summary>
            private void LoadRoleCamera()
            {
                if (m_roleBooth != null)
                {
                    GameObject.Destroy(m_roleBooth);
                    m_roleBooth = null;
                }

                Agent roleBoothAgent = Agent.Create<Agent>(ManifestType.hero, "herocommon/prefab/herobooth", "Role展台", Agent.roles.gameObject, true);
                m_roleBooth = GameObject.Instantiate(roleBoothAgent.gameObject);
                roleBoothAgent.Destroy();
                m_roleBooth.transform.SetParent(Agent.roles.transform, false);

                Camera cam = m_roleBooth.transform.Find("Camera").GetComponent<Camera>();
                // The booth camera renders only objects on the "role" layer: if that layer's index
                // is 9, the mask is 1 << 9 = 512. Its output goes into the raw image's texture,
                // which must be a RenderTexture for the preview to appear.
                cam.cullingMask = 1 << LayerMask.NameToLayer("role");
                cam.targetTexture = m_rimg_role.texture as RenderTexture;
            }

            /// <summary>
            /// Releases the previous model, then builds the new one at the origin with zero
            /// rotation and unit scale. The preview is greyed through the material's _IsGray float,
            /// and the lock icon is shown, whenever the session has no role of this profession.
            /// </summary>
            private void ChangeRole(int profession)
            {
                if (m_roleDisplay != null)
                {
                    m_roleDisplay.Relese();
                    m_roleDisplay = null;
                }

                HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(profession);
                m_roleLock = userRole == null;

                m_roleDisplay = new RoleDisplay();
                m_roleDisplay.Init(null, HeroConfigManager.Instance.GetHeroNameById(profession));
                m_roleDisplay.Root.transform.position = Vector3.zero;
                m_roleDisplay.Root.transform.localRotation = Quaternion.Euler(Vector3.zero);
                m_roleDisplay.Root.transform.localScale = Vector3.one;

                m_rimg_role.material.SetFloat("_IsGray", m_roleLock ? 1 : 0);
                if (m_roleLock)
                {
                    targetWindow.ShowNode("layer_matchMap/layer_role/rimg_role/img_lock");
                }
                else
                {
                    targetWindow.HideNode("layer_matchMap/layer_role/rimg_role/img_lock");
                }
            }

            /// <summary>
            /// One map slot of the match-map layer. It shows the map's thumbnail, name, coin
            /// progress and refresh countdown, plus a lock overlay with its own unlock countdown.
            /// </summary>
            public class MapPos
            {
                /// <summary>
                /// The format fields are the slot index, then the node name. For example, slot 1
                /// and "btn_bg" give "layer_matchMap/layer_map/layer_mapPos/pos_1/btn_bg".
                /// </summary>
                const string PATH = "layer_matchMap/layer_map/layer_mapPos/pos_{0}/{1}";

                LayerMatchMap m_layer;
                int m_id;
                Action<int, int> m_onChoose;

                HttpSession.UserMap m_userMap;

                Image m_img_bg;
                GameObject m_go_choose;
                Text m_txt_timeout;
                Text m_txt_mapName;
                Slider m_sl_coin;
                Text m_txt_coin;

                GameObject m_go_lock;
                Animator m_ar_lock;
                Text m_txt_mapName_lock;
                Text m_txt_timeout_lock;

                DateTime m_unlockTime;
                bool m_IsChoose;

                /// <summary>
                /// m_refreshTime is the current map's end time. m_waitRefresh makes the expiry
                /// request fire only once per map received.
                /// </summary>
                DateTime m_refreshTime;
                bool m_waitRefresh;

                public MapPos(LayerMatchMap layer, int id, Action<int, int> onChoose)
                {
                    m_layer = layer;
                    m_id = id;
                    m_onChoose = onChoose;

                    string path;
                    path = string.Format(PATH, m_id, "btn_bg");
                    m_img_bg = m_layer.targetWindow.GetComponent<Image>(path);
                    m_layer.targetWindow.AttachButton(path, OnClick_btn_bg);

                    path = string.Format(PATH, m_id, "img_choose");
                    m_go_choose = m_layer.targetWindow.GetGameObject(path);

                    path = string.Format(PATH, m_id, "txt_timeout");
                    m_txt_timeout = m_layer.targetWindow.GetComponent<Text>(path);

                    path = string.Format(PATH, m_id, "txt_mapName");
                    m_txt_mapName = m_layer.targetWindow.GetComponent<Text>(path);

                    path = string.Format(PATH, m_id, "sl_coin");
                    m_sl_coin = m_layer.targetWindow.GetComponent<Slider>(path);

                    path = string.Format(PATH, m_id, "txt_coin");
                    m_txt_coin = m_layer.targetWindow.GetComponent<Text>(path);

                    path = string.Format(PATH, m_id, "img_lock");
                    m_go_lock = m_layer.targetWindow.GetGameObject(path);

                    // The lock Animator sits on the same img_lock node as m_go_lock.
                    m_ar_lock = m_layer.targetWindow.GetComponent<Animator>(path);

                    path = string.Format(PATH, m_id, "img_lock/txt_mapName");
                    m_txt_mapName_lock = m_layer.targetWindow.GetComponent<Text>(path);

                    path = string.Format(PATH, m_id, "img_lock/txt_timeout");
                    m_txt_timeout_lock = m_layer.targetWindow.GetComponent<Text>(path);
                }

                public bool IsLock { get; private set; }

                public bool IsChoose
                {
                    get => m_IsChoose;

                    set
                    {
                        m_IsChoose = value;
                        m_go_choose.SetActive(m_IsChoose);
                    }
                }

                /// <summary>
                /// A click acts only when this slot is not already chosen and holds map data, so an
                /// empty slot cannot be chosen.
                /// </summary>
                private void OnClick_btn_bg(Button button, object[] args)
                {
                    if (!IsChoose && m_onChoose != null && m_userMap != null)
                    {
                        m_onChoose.Invoke(m_id, m_userMap.Mapid);
                    }
                }

                /// <summary>
                /// A null map only clears m_userMap. The old texts stay on screen, but the refresh
                /// countdown in Update stops.
                /// </summary>
                public void SetData(HttpSession.UserMap data)
                {
                    m_userMap = data;
                    if (m_userMap != null)
                    {
                        DRoom room;
                        GameObject go;
                        // The module resolves the map id to its room and scene object. The
                        // thumbnail comes from the room's map info, and the name comes from the
                        // scene's BlockerBehavior.
                        m_layer.targetModule.GetMapData(m_userMap.Mapid, out room, out go);

                        DMapInfo info = DMapInfo.GetMapInfo(room.id);
                        Sprite sprite = AssetLoader.LoadAsset<Sprite>(ManifestType.window, info.thumbnailBundleName, info.thumbnail);
                        m_img_bg.sprite = sprite;

                        BlockerBehavior blocker = go.GetComponent<BlockerBehavior>();
                        m_txt_mapName.text = Language.GetString(blocker.mSceneName);
                        m_txt_mapName_lock.text = "New Map";

                        m_sl_coin.value = m_userMap.Score / m_userMap.MaxScore;
                        // Example: Score 40 and MaxScore 100 shows "40/100".
                        m_txt_coin.text = string.Format("{0}/{1}", m_userMap.Score, m_userMap.MaxScore);

                        m_refreshTime = TimeHelper.Timestamp2DateTime(m_userMap.EndTime);
                        // The refresh request is armed only if the end time is still ahead when
                        // the data arrives.
                        if (TimeHelper.ReduceUtcNow(m_refreshTime).Ticks > 0)
                        {
                            m_waitRefresh = true;
                        }

                        // Each slot with data overwrites the notification values. With both slots
                        // filled, slot 1's values remain, because TraversePos visits slot 0 first.
                        LocalNotificationModule notificationModule = Module.FindModule<LocalNotificationModule>();
                        notificationModule.refreshMapTime = TimeHelper.Timestamp2DateTime(m_userMap.EndTime);
                        notificationModule.remainingCoins = m_userMap.MaxScore - m_userMap.Score;
                    }
                }

                /// <summary>
                /// The unlock time is stored only when locking with a value. Unlocking keeps the
                /// old time, but Update no longer reads it.
                /// </summary>
                public void SetLock(bool isLock, DateTime? unlockTime = null)
                {
                    IsLock = isLock;
                    m_go_lock.SetActive(IsLock);
                    if (IsLock && unlockTime.HasValue)
                    {
                        m_unlockTime = unlockTime.Value;
                    }
                }

                /// <summary>
                /// Runs the lock countdown first, then the map refresh countdown.
                /// </summary>
                public void Update(float deltaTime)
                {
                    if (IsLock)
                    {
                        TimeSpan span = TimeHelper.ReduceUtcNow(m_unlockTime);
                        if (span.Ticks > 0)
                        {
                            // The remaining span is shown as a time of day. For example, 1 hour 2
                            // minutes 3 seconds reads "01:02:03", and whole days do not appear.
                            DateTime date = new DateTime(span.Ticks);
                            m_txt_timeout_lock.text = date.ToString("HH:mm:ss");
                        }
                        else
                        {
                            // IsLock is cleared at once, so this branch runs only once. The lock
                            // overlay stays until the timer's final callback, where SetLock(false)
                            // hides it and a new map request fetches data for the now-open slot.
                            IsLock = false;

                            float duration = DUIAnimation.GetDuration("img_mapUnknow", "map_unlock");
                            TAction[] actions = new TAction[1];
                            // The timer lasts as long as the map_unlock clip. One callback starts
                            // that clip, and the other switches to the idle clip.
                            actions[0] = TTimer.Create(duration, (pre)=>
                            {
                                m_ar_lock.Play("map_unlock");
                            }, null, (pre) =>
                            {
                                m_ar_lock.Play("map_unlock_idle");
                                SetLock(false);
                                m_layer.DoRequestUserMap(0);
                            });
                            m_layer.targetWindow.PostAction(actions);
                        }
                    }

                    if (m_userMap != null)
                    {
                        TimeSpan span = TimeHelper.ReduceUtcNow(m_refreshTime);
                        if (span.Ticks > 0)
                        {
                            DateTime date = new DateTime(span.Ticks);
                            m_txt_timeout.text = date.ToString("HH:mm:ss");
                        }
                        else
                        {
                            // Once the end time passes, one request is sent. The next SetData
                            // re-arms it only if the new end time is still ahead.
                            if(m_waitRefresh)
                            {
                                m_waitRefresh = false;
                                m_layer.DoRequestUserMap(0);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Role-select tab with one RoleItem per fixed profession, refreshed whenever the tab
        /// becomes visible.
        /// </summary>
        public class LayerSelectRole : LayerBase
        {
            GameObject m_gameObject;
            List<RoleItem> m_itemList;

            public LayerSelectRole(Module module, Window window) : base(module, window)
            {
                m_gameObject = targetWindow.GetGameObject("layer_selectRole");

                m_itemList = new List<RoleItem>();

                // Item slot 0 shows profession 2 and slot 1 shows profession 1.
                RoleItem item0 = new RoleItem(targetModule, targetWindow, 0, 2);
                m_itemList.Add(item0);

                RoleItem item1 = new RoleItem(targetModule, targetWindow, 1, 1);
                m_itemList.Add(item1);
            }

            /// <summary>
            /// Showing the tab refreshes every item; hiding it only deactivates the node.
            /// </summary>
            public bool Visible
            {
                get => m_gameObject.activeSelf;

                set
                {
                    bool isVisible = value;
                    m_gameObject.SetActive(isVisible);
                    if (isVisible)
                    {
                        RefreshUI();
                    }
                }
            }

            public override void OnFinalize()
            {
                base.OnFinalize();
                // Drops the items, leaving the list null from here on.
                if (m_itemList != null)
                {
                    m_itemList.Clear();
                    m_itemList = null;
                }
            }

            public override void OnShow()
            {
                base.OnShow();
                // In simple mode this runs after layerSwitch.OnShow and overrides the visibility
                // that call set.
                if (DebugToggles.SimpleMode)
                {
                    m_gameObject.SetActive(false);
                }
            }

            public void RefreshUI()
            {
                foreach (RoleItem item in m_itemList)
                {
                    item.RefreshItem();
                }
            }

            public class RoleItem
            {
                const string PATH = "layer_selectRole/sv_role/item_{0}/{1}";

                GameLobbyModule m_targetModule;
                GameLobbyWindow m_targetWindow;
                Image m_img_bg;
                Image m_img_gray;
                GameObject m_go_lock;
                Animator ani_upgrade;

                int m_index;
                int m_profession;

                bool m_isLock;

                public RoleItem(GameLobbyModule module, GameLobbyWindow window, int index, int profession)
                {
                    m_targetModule = module;
                    m_targetWindow = window;
                    m_index = index;
                    m_profession = profession;

                    string path;
                    path = string.Format(PATH, m_index, "btn_bg");
                    m_targetWindow.AttachButton(path, OnClick_btn_bg);
                    m_img_bg = m_targetWindow.GetComponent<Image>(path);

                    path = string.Format(PATH, m_index, "img_gray");
                    m_img_gray = m_targetWindow.GetComponent<Image>(path);

                    path = string.Format(PATH, m_index, "img_lock");
                    m_go_lock = m_targetWindow.GetGameObject(path);

                    path = string.Format(PATH, m_index, "ani_upgrade");
                    ani_upgrade = m_targetWindow.GetComponent<Animator>(path);
                }

                /// <summary>
                /// A locked role ignores clicks. An unlocked one registers the upgrade module and
                /// initializes it with this profession.
                /// </summary>
                private void OnClick_btn_bg(Button button, object[] args)
                {
                    if (m_isLock)
                    {
                        return;
                    }

                    RoleUpgradeModule module = Module.RegisterModule<RoleUpgradeModule>();
                    module.Init(m_profession);
                }

                /// <summary>
                /// A role is locked when the session has no user role of this profession, and then
                /// the grey image and lock icon replace the normal background. The upgrade
                /// animation shows only for an unlocked role with at least one affordable upgrade
                /// among health, attack and power.
                /// </summary>
                public void RefreshItem()
                {
                    HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(m_profession);
                    m_isLock = userRole == null;
                    m_img_bg.gameObject.SetActive(!m_isLock);
                    m_img_gray.gameObject.SetActive(m_isLock);
                    m_go_lock.gameObject.SetActive(m_isLock);

                    bool canHealthUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Health, m_profession);
                    bool canAttackUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Attack, m_profession);
                    bool canPowerUpgrade = RoleUpgradeWindow.CheckCanUpgrade(RoleUpgradeWindow.UpgradeState.Power, m_profession);
                    ani_upgrade.gameObject.SetActive(!m_isLock && (canHealthUpgrade || canAttackUpgrade || canPowerUpgrade));
                }
            }
        }

        public class LayerBox : LayerBase
        {
            /// <summary>
            /// Coins needed to unpack a box, also read by LayerSwitch. For example, Score 100
            /// unlocks the box and 99 does not.
            /// </summary>
            public const int COST_COIN = 100;

            GameObject m_gameObject;
            GameObject m_go_btn_unlock;
            GameObject m_go_img_lock;
            GameObject m_go_txt_coin_unlock;
            GameObject m_go_txt_coin_lock;
            GameObject m_go_hand;

            public LayerBox(Module module, Window window) : base(module, window)
            {
                m_gameObject = targetWindow.GetGameObject("layer_box");
                m_go_btn_unlock = targetWindow.GetGameObject("layer_box/btn_unpack/btn_unlock");
                m_go_img_lock = targetWindow.GetGameObject("layer_box/btn_unpack/img_lock");
                m_go_txt_coin_unlock = targetWindow.GetGameObject("layer_box/btn_unpack/txt_coin_unlock");
                m_go_txt_coin_lock = targetWindow.GetGameObject("layer_box/btn_unpack/txt_coin_lock");
                targetWindow.AttachButton("layer_box/btn_exclamation", OnClick_btn_exclamation);
                targetWindow.AttachButton("layer_box/btn_unpack/btn_unlock", OnClick_btn_unpack);
                m_go_hand = targetWindow.GetGameObject("layer_box/btn_unpack/hand");
            }

            public bool Visible
            {
                get => m_gameObject.activeSelf;

                set
                {
                    bool isVisible = value;
                    m_gameObject.SetActive(isVisible);
                    if (isVisible)
                    {
                        RefreshUI();
                    }
                }
            }

            public override void OnShow()
            {
                base.OnShow();
                if (DebugToggles.SimpleMode)
                {
                    m_gameObject.SetActive(false);
                }
            }

            /// <summary>
            /// Swaps between the unlock button with its coin text and the lock image with its coin
            /// text, depending on whether Score reaches COST_COIN.
            /// </summary>
            public void RefreshUI()
            {
                bool canUnlock = HttpClient.singleton.Session.Score >= COST_COIN;
                m_go_btn_unlock.SetActive(canUnlock);
                m_go_img_lock.SetActive(!canUnlock);
                m_go_txt_coin_unlock.SetActive(canUnlock);
                m_go_txt_coin_lock.SetActive(!canUnlock);

                // The hand hint appears only until the first unpack, because the unpack click sets
                // UnpackBox to 1.
                m_go_hand.SetActive(canUnlock && PlayerPrefsHelper.UnpackBox <= 0);
            }

            private void OnClick_btn_exclamation(Button button, object[] args)
            {
                // The explanation module is registered again on each click.
                Module.RegisterModule<BoxExplainModule>(true);
            }

            private void OnClick_btn_unpack(Button button, object[] args)
            {
                // Marks the box as unpacked before opening the module. This hides the hand here at
                // once, and on the switch tab at its next UpdateTip.
                PlayerPrefsHelper.UnpackBox = 1;
                m_go_hand.SetActive(false);
                Module.RegisterModule<UnpackBoxModule>(true);
            }
        }
    }
}
