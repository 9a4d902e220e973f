/*
 * Shows an upgrade screen for one profession's role. The player raises one of three levels
 * (health, attack, power) by spending the session's Rainbow value. OnInitialize caches the UI
 * references. OnShow builds a 3D role preview, rendered into a RawImage, and fills the main panel.
 * Each stat button opens the detail layer and sets State, whose setter redraws both panels. The
 * confirm button sends a level request through the module and stays disabled until OnResponse
 * re-enables it and redraws this window and the lobby window.
 */
using System;
using SC;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Data;
using UT_Modules;
using Assets.Target.App.Game;
using SC.Network.Http;
using chameleon.sync.controllers.game.actors.role;
using Assets.Target.App.Game.Modules;

namespace UT_Windows
{
    public class RoleUpgradeWindow : Window
    {
        /// <summary>
        /// Selects which level the detail layer shows and upgrades; the value is also passed to
        /// RequestRoleUpgrade, and Health, Attack and Power use indices 0, 1 and 2 of the
        /// RoleUpgradeWindow_tip arrays.
        /// </summary>
        public enum UpgradeState
        {
            Health = 0,
            Attack = 1,
            Power = 2
        }


        /// <summary>
        /// Asset bundle that RefreshPropertyData loads the three stat icons from.
        /// </summary>
        private const string BUNDLE_NAME = "texture/heroupgrade.assetbundle";

        /// <summary>
        /// The window's module cast to its concrete type; it supplies Profession and sends the
        /// upgrade request.
        /// </summary>
        private RoleUpgradeModule m_targetModule = null;

        private RawImage m_rimg_role = null;
        private Text m_txt_shuoming = null;
        private Text m_txt_btn_health = null;
        private Text m_txt_btn_attack = null;
        private Text m_txt_btn_super = null;
        private Animator m_ani_health_up = null;
        private Animator m_ani_attack_up = null;
        private Animator m_ani_super_up = null;
        private Image m_img_health_jd = null;
        private Image m_img_attack_jd = null;
        private Image m_img_super_jd = null;

        /// <summary>
        /// Detail layer opened by the stat buttons and closed by the mask; holds the arrows, tips,
        /// value rows and cost buttons.
        /// </summary>
        private GameObject m_go_layer_up = null;
        private GameObject m_go_arrow_0 = null;
        private GameObject m_go_arrow_1 = null;
        private GameObject m_go_arrow_2 = null;
        private Text m_txt_tip_0 = null;
        private Text m_txt_tip_1 = null;
        private Text m_txt_tip_2 = null;
        /// <summary>
        /// Only one of the two value rows is visible: the up row while the level is below its
        /// maximum, the full row once it is reached.
        /// </summary>
        private GameObject m_go_layer_up_value = null;
        private Image m_img_up_icon = null;
        private Text m_txt_up_des = null;
        private Text m_txt_up_value = null;
        private GameObject m_go_layer_full_value = null;
        private Image m_img_full_icon = null;
        private Text m_txt_full_des = null;
        private Text m_txt_full_value = null;
        private Text m_txt_off_num = null;
        private Text m_txt_on_num = null;
        /// <summary>
        /// Both buttons show the same cost; btn_off is shown while the stat can still rise but
        /// CheckCanUpgrade fails, btn_on when it passes.
        /// </summary>
        private GameObject m_go_btn_off = null;
        private Button m_btn_on = null;

        /// <summary>
        /// Backing field for State; it stays Health until a stat button is pressed.
        /// </summary>
        private UpgradeState m_state = UpgradeState.Health;

        private GameObject m_roleBooth = null;
        private RoleDisplay m_roleDisplay = null;

        /// <summary>
        /// Assigning redraws both panels, so the stat buttons set their arrows first and assign
        /// State last; writing m_state directly changes the selection without a redraw.
        /// </summary>
        private UpgradeState State
        {
            set
            {
                m_state = value;

                RefreshMainData();
                RefreshPropertyData();
            }

            get
            {
                return m_state;
            }
        }

        /// <summary>
        /// Child paths here must match the window prefab's hierarchy; later methods use these
        /// references without null checks.
        /// </summary>
        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The cast throws if m_module is not a RoleUpgradeModule.
            m_targetModule = (RoleUpgradeModule)m_module;

            m_rimg_role = this.GetComponent<RawImage>("rimg_role");
            AttachButton("btn_mask", OnClick_btn_mask);
            AttachButton("btn_back", OnClick_btn_back);
            m_txt_shuoming = this.GetComponent<Text>("img_shuoming/txt_shuoming");
            m_txt_btn_health = this.GetComponent<Text>("btn_health/txt_name");
            m_txt_btn_attack = this.GetComponent<Text>("btn_attack/txt_name");
            m_txt_btn_super = this.GetComponent<Text>("btn_super/txt_name");
            AttachButton("btn_health", OnClick_btn_health);
            AttachButton("btn_attack", OnClick_btn_attack);
            AttachButton("btn_super", OnClick_btn_super);
            m_ani_health_up = this.GetComponent<Animator>("btn_health/ani_up");
            m_ani_attack_up = this.GetComponent<Animator>("btn_attack/ani_up");
            m_ani_super_up = this.GetComponent<Animator>("btn_super/ani_up");
            m_img_health_jd = this.GetComponent<Image>("btn_health/img_jindu");
            m_img_attack_jd = this.GetComponent<Image>("btn_attack/img_jindu");
            m_img_super_jd = this.GetComponent<Image>("btn_super/img_jindu");

            m_go_layer_up = GetGameObject("layer_up");
            m_go_arrow_0 = GetGameObject("layer_up/img_arrow_0");
            m_go_arrow_1 = GetGameObject("layer_up/img_arrow_1");
            m_go_arrow_2 = GetGameObject("layer_up/img_arrow_2");
            m_txt_tip_0 = this.GetComponent<Text>("layer_up/txt_tip_0");
            m_txt_tip_1 = this.GetComponent<Text>("layer_up/txt_tip_1");
            m_txt_tip_2 = this.GetComponent<Text>("layer_up/txt_tip_2");

            string path = "layer_up/layer_up_value";
            m_go_layer_up_value = GetGameObject(path);
            m_img_up_icon = this.GetComponent<Image>(path + "/img_icon");
            m_txt_up_des = this.GetComponent<Text>(path + "/txt_des");
            m_txt_up_value = this.GetComponent<Text>(path + "/txt_value");

            path = "layer_up/layer_full_value";
            m_go_layer_full_value = GetGameObject(path);
            m_img_full_icon = this.GetComponent<Image>(path + "/img_icon");
            m_txt_full_des = this.GetComponent<Text>(path + "/txt_des");
            m_txt_full_value = this.GetComponent<Text>(path + "/txt_value");

            m_txt_off_num = this.GetComponent<Text>("layer_up/btn_off/txt_num");
            m_txt_on_num = this.GetComponent<Text>("layer_up/btn_on/txt_num");
            m_go_btn_off = GetGameObject("layer_up/btn_off");
            m_btn_on = this.GetComponent<Button>("layer_up/btn_on");
            // btn_on is both cached, so its visibility and interactable flag can be toggled, and
            // wired to the click handler.
            AttachButton("layer_up/btn_on", OnClick_btn_on);
        }

        /// <summary>
        /// Releases what LoadRoleAndBooth created: the instantiated booth object and the
        /// RoleDisplay.
        /// </summary>
        protected override void OnFinalize()
        {
            base.OnFinalize();

            if (m_roleBooth != null)
            {
                GameObject.Destroy(m_roleBooth);
                m_roleBooth = null;
            }
            if(m_roleDisplay != null)
            {
                m_roleDisplay.Relese();
                m_roleDisplay = null;
            }
        }

        /// <summary>
        /// Each show rebuilds the preview and hides the detail layer; the property panel is filled
        /// only when a stat button sets State.
        /// </summary>
        protected override void OnShow()
        {
            base.OnShow();

            LoadRoleAndBooth();

            string str = string.Empty;

            DRoleTxt roletxt = DRoleTxt.GetRoleTxt(m_targetModule.Profession);
            if (roletxt != null)
            {
                // The localized description may hold literal backslash-n pairs, which are turned
                // into real line breaks.
                str = Language.GetString(roletxt.roleUpgradeWindow_description).Replace("\\n", "\n");
            }

            m_txt_shuoming.text = str;

            m_txt_btn_health.text = Language.GetString(21);
            m_txt_btn_attack.text = Language.GetString(22);
            m_txt_btn_super.text = Language.GetString(23);

            m_go_layer_up.SetActive(false);

            RefreshMainData();
        }

        /// <summary>
        /// Builds the preview from two parts. The first is a booth prefab with its own camera,
        /// which renders the role layer into the RawImage's RenderTexture. The second is a
        /// RoleDisplay for the profession's hero, placed at the origin.
        /// </summary>
        private void LoadRoleAndBooth()
        {
            // Drops the previous booth so that repeated shows do not stack instances.
            if (m_roleBooth != null)
            {
                GameObject.Destroy(m_roleBooth);
                m_roleBooth = null;
            }

            // Agent.Create gives a template that is copied with Instantiate and destroyed right
            // after, so only the copy is kept.
            Agent go = Agent.Create<Agent>(ManifestType.hero, "herocommon/prefab/herobooth", "Role升级展台", 
                Agent.roles.gameObject);

            if(go == null)
            {
                return;
            }

            m_roleBooth = GameObject.Instantiate(go.gameObject);
            go.Destroy();

            m_roleBooth.transform.SetParent(Agent.roles.transform, false);

            // Without a Camera child the method stops before creating the RoleDisplay, leaving a
            // booth with no role.
            Camera camera = m_roleBooth.transform.Find("Camera")?.GetComponent<Camera>();
            if(camera == null)
            {
                return;
            }

            // Mask with only the role layer bit set, so the booth camera draws just role objects
            // into the texture.
            camera.cullingMask = 1 << LayerMask.NameToLayer("role");
            camera.targetTexture = m_rimg_role.texture as RenderTexture;

            if (m_roleDisplay != null)
            {
                m_roleDisplay.Relese();
                m_roleDisplay = null;
            }
            m_roleDisplay = new RoleDisplay();
            // Init receives the hero name looked up from the profession id.
            m_roleDisplay.Init(null, Assets.Target.App.Game.Battle.Configs.HeroConfigManager.Instance.GetHeroNameById(m_targetModule.Profession));

            m_roleDisplay.Root.transform.position = Vector3.zero;
            m_roleDisplay.Root.transform.localRotation = Quaternion.Euler(Vector3.zero);
            m_roleDisplay.Root.transform.localScale = Vector3.one;
        }

        /// <summary>
        /// The mask only hides the detail layer; the selected State is kept.
        /// </summary>
        private void OnClick_btn_mask(Button button, object[] args)
        {
            m_go_layer_up.SetActive(false);
        }

        private void OnClick_btn_back(Button button, object[] args)
        {
            // Unregistering the module is how this window is closed.
            Module.UnRegisterModule<RoleUpgradeModule>();
        }

        /// <summary>
        /// Each stat button shows the detail layer, highlights its own arrow, then sets State,
        /// which redraws both panels.
        /// </summary>
        private void OnClick_btn_health(Button button, object[] args)
        {
            m_go_layer_up.SetActive(true);
            m_go_arrow_0.SetActive(true);
            m_go_arrow_1.SetActive(false);
            m_go_arrow_2.SetActive(false);

            State = UpgradeState.Health;
        }

        private void OnClick_btn_attack(Button button, object[] args)
        {
            m_go_layer_up.SetActive(true);
            m_go_arrow_0.SetActive(false);
            m_go_arrow_1.SetActive(true);
            m_go_arrow_2.SetActive(false);

            State = UpgradeState.Attack;
        }

        private void OnClick_btn_super(Button button, object[] args)
        {
            m_go_layer_up.SetActive(true);
            m_go_arrow_0.SetActive(false);
            m_go_arrow_1.SetActive(false);
            m_go_arrow_2.SetActive(true);

            State = UpgradeState.Power;
        }

        /// <summary>
        /// Requests one level above the current one for the selected stat, so LifeLevel 3 sends
        /// level 4. If the session has no role for the profession, nothing is sent.
        /// </summary>
        private void OnClick_btn_on(Button button, object[] args)
        {
            HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(m_targetModule.Profession);
            if (userRole == null)
            {
                return;
            }

            int level = 0;
            switch (State)
            {
                case UpgradeState.Health:
                    level = userRole.LifeLevel + 1;
                    break;
                case UpgradeState.Attack:
                    level = userRole.AttackLevel + 1;
                    break;
                case UpgradeState.Power:
                    level = userRole.PowerLevel + 1;
                    break;
            }

            m_targetModule.RequestRoleUpgrade(userRole.Id, State, level, OnResponse);

            // Blocks repeat clicks while a request is pending; only OnResponse turns the button
            // back on.
            m_btn_on.interactable = false;
        }

        /// <summary>
        /// Callback given to RequestRoleUpgrade. It re-enables the button, plays the Win animation
        /// on the preview and redraws both panels from the session's role data. It then asks the
        /// lobby window, if its module is registered, to redraw as well.
        /// </summary>
        private void OnResponse()
        {
            m_btn_on.interactable = true;

            if(m_roleDisplay != null)
            {
                m_roleDisplay.AnimState = RoleAnimState.Win;
            }

            RefreshMainData();
            RefreshPropertyData();

            GameLobbyModule module = Module.FindModule<GameLobbyModule>();
            if (module != null)
            {
                module.targetWindow.RefreshUI();
            }
        }

        /// <summary>
        /// Returns true only when the role and its growth data exist, the chosen level is below its
        /// maximum, and Rainbow covers the cost of the next level. Example: AttackLevel 4, max 10,
        /// cost of level 5 is 200; Rainbow 150 gives false, 250 gives true.
        /// </summary>
        public static bool CheckCanUpgrade(UpgradeState state, int profession)
        {
            HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(profession);
            if (userRole == null)
            {
                return false;
            }

            DRoleGrow rolegrow = DRoleGrow.GetRoleGrow(profession);
            if (rolegrow == null)
            {
                return false;
            }

            float rainbow = HttpClient.singleton.Session.Rainbow;

            bool ret = false;

            switch (state)
            {
                case UpgradeState.Health:
                    {
                        float cost = rolegrow.GetLifeGrowCost(userRole.LifeLevel + 1);
                        ret = (userRole.LifeLevel < rolegrow.LifeGrowMaxLevel) && (rainbow >= cost);
                    }
                    break;
                case UpgradeState.Attack:
                    {
                        float cost = rolegrow.GetAttackGrowCost(userRole.AttackLevel + 1);
                        ret = (userRole.AttackLevel < rolegrow.AttackGrowMaxLevel) && (rainbow >= cost);
                    }
                    break;
                case UpgradeState.Power:
                    {
                        float cost = rolegrow.GetPowerGrowCost(userRole.PowerLevel + 1);
                        ret = (userRole.PowerLevel < rolegrow.PowerGrowMaxLevel) && (rainbow >= cost);
                    }
                    break;
            }

            return ret;
        }

        /// <summary>
        /// Updates the main panel. Each stat's upgrade animation is shown only when CheckCanUpgrade
        /// passes. Each progress bar runs from empty at level 1 to full at the maximum level.
        /// </summary>
        private void RefreshMainData()
        {
            HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(m_targetModule.Profession);
            if (userRole == null)
            {
                return;
            }

            DRoleGrow rolegrow = DRoleGrow.GetRoleGrow(m_targetModule.Profession);
            if (rolegrow == null)
            {
                return;
            }

            m_ani_health_up.gameObject.SetActive(CheckCanUpgrade(UpgradeState.Health, m_targetModule.Profession));
            m_ani_attack_up.gameObject.SetActive(CheckCanUpgrade(UpgradeState.Attack, m_targetModule.Profession));
            m_ani_super_up.gameObject.SetActive(CheckCanUpgrade(UpgradeState.Power, m_targetModule.Profession));

            // Example: LifeLevel 3 of max 5 gives (3-1)/(5-1) = 0.5.
            m_img_health_jd.fillAmount = (userRole.LifeLevel - 1) / (float)(rolegrow.LifeGrowMaxLevel - 1);
            m_img_attack_jd.fillAmount = (userRole.AttackLevel - 1) / (float)(rolegrow.AttackGrowMaxLevel - 1);
            m_img_super_jd.fillAmount = (userRole.PowerLevel - 1) / (float)(rolegrow.PowerGrowMaxLevel - 1);
        }

        /// <summary>
        /// Fills the detail layer for the selected State: icon, caption, tips, value row and cost
        /// buttons. It returns without changes if role, growth or text data is missing.
        /// </summary>
        private void RefreshPropertyData()
        {
            HttpSession.UserRole userRole = HttpClient.singleton.Session.GetUserRole(m_targetModule.Profession);
            if (userRole == null)
            {
                return;
            }

            DRoleGrow rolegrow = DRoleGrow.GetRoleGrow(m_targetModule.Profession);
            if (rolegrow == null)
            {
                return;
            }

            DRoleTxt roletxt = DRoleTxt.GetRoleTxt(m_targetModule.Profession);
            if (roletxt == null)
            {
                return;
            }

            // showUp is true while the stat can still rise; srcValue and destValue are the stat's
            // values at the current and the next level.
            bool showUp = false;
            float srcValue = 0.0f;
            float destValue = 0.0f;

            switch (State)
            {
                case UpgradeState.Health:
                    {
                        // hp
                        Sprite icon = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, "image_hp");
                        m_img_up_icon.sprite = icon;
                        m_img_full_icon.sprite = icon;

                        m_txt_up_des.text = Language.GetString(49);
                        m_txt_full_des.text = Language.GetString(49);

                        showUp = userRole.LifeLevel < rolegrow.LifeGrowMaxLevel;

                        srcValue = rolegrow.GetLifeGrow(userRole.LifeLevel);
                        destValue = rolegrow.GetLifeGrow(userRole.LifeLevel + 1);

                        string content = Language.GetString(roletxt.RoleUpgradeWindow_tip_0_array[0]);
                        // Tip 0 is formatted with the current level, and tip 2 below with the next
                        // level.
                        m_txt_tip_0.text = string.Format(content, userRole.LifeLevel);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_1_array[0]).Replace("\\n", "\n");
                        m_txt_tip_1.text = content;

                        // At max level the next-level tip is hidden, though its text is still set.
                        m_txt_tip_2.gameObject.SetActive(showUp);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_2_array[0]);
                        m_txt_tip_2.text = string.Format(content, userRole.LifeLevel + 1);

                        // Cost of the next level, written to both buttons so whichever one is
                        // visible shows it.
                        float rain = rolegrow.GetLifeGrowCost(userRole.LifeLevel + 1);
                        m_txt_off_num.text = rain.ToString();
                        m_txt_on_num.text = rain.ToString();
                    }
                    break;
                case UpgradeState.Attack:
                    {
                        // attack
                        Sprite icon = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, "image_attack");
                        m_img_up_icon.sprite = icon;
                        m_img_full_icon.sprite = icon;

                        m_txt_up_des.text = Language.GetString(50);
                        m_txt_full_des.text = Language.GetString(50);

                        showUp = userRole.AttackLevel < rolegrow.AttackGrowMaxLevel;

                        srcValue = rolegrow.GetAttackGrow(userRole.AttackLevel);
                        destValue = rolegrow.GetAttackGrow(userRole.AttackLevel + 1);

                        string content = Language.GetString(roletxt.RoleUpgradeWindow_tip_0_array[1]);
                        m_txt_tip_0.text = string.Format(content, userRole.AttackLevel);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_1_array[1]).Replace("\\n", "\n");
                        m_txt_tip_1.text = content;

                        m_txt_tip_2.gameObject.SetActive(showUp);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_2_array[1]);
                        m_txt_tip_2.text = string.Format(content, userRole.AttackLevel + 1);

                        float rain = rolegrow.GetAttackGrowCost(userRole.AttackLevel + 1);
                        m_txt_off_num.text = rain.ToString();
                        m_txt_on_num.text = rain.ToString();
                    }
                    break;
                case UpgradeState.Power:
                    {
                        // super
                        Sprite icon = AssetLoader.LoadAsset<Sprite>(ManifestType.window, BUNDLE_NAME, "image_supper");
                        m_img_up_icon.sprite = icon;
                        m_img_full_icon.sprite = icon;

                        m_txt_up_des.text = Language.GetString(51);
                        m_txt_full_des.text = Language.GetString(51);

                        showUp = userRole.PowerLevel < rolegrow.PowerGrowMaxLevel;

                        srcValue = rolegrow.GetPowerGrow(userRole.PowerLevel);
                        destValue = rolegrow.GetPowerGrow(userRole.PowerLevel + 1);

                        string content = Language.GetString(roletxt.RoleUpgradeWindow_tip_0_array[2]);
                        m_txt_tip_0.text = string.Format(content, userRole.PowerLevel);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_1_array[2]).Replace("\\n", "\n");
                        m_txt_tip_1.text = content;

                        m_txt_tip_2.gameObject.SetActive(showUp);

                        content = Language.GetString(roletxt.RoleUpgradeWindow_tip_2_array[2]);
                        m_txt_tip_2.text = string.Format(content, userRole.PowerLevel + 1);

                        float rain = rolegrow.GetPowerGrowCost(userRole.PowerLevel + 1);
                        m_txt_off_num.text = rain.ToString();
                        m_txt_on_num.text = rain.ToString();
                    }
                    break;
            }

            m_go_layer_up_value.SetActive(showUp);
            m_go_layer_full_value.SetActive(!showUp);

            if (showUp)
            {
                // Example: srcValue 100 and destValue 120 give 100 followed by +20 in the
                // highlight colour; a negative difference keeps its own minus sign instead of a
                // plus.
                float upValue = destValue - srcValue;
                string addValue = upValue >= 0 ? string.Format("+{0}", upValue) : upValue.ToString();
                m_txt_up_value.text = string.Format("{0}<color=#FFF92BFF>{1}</color>", srcValue, addValue);
            }
            else
            {
                // At max level only the current value is shown.
                m_txt_full_value.text = srcValue.ToString();
            }

            bool canUpgrade = CheckCanUpgrade(State, m_targetModule.Profession);

            // At max level both buttons are hidden; otherwise exactly one shows, chosen by
            // CheckCanUpgrade.
            m_go_btn_off.SetActive(showUp && !canUpgrade);
            m_btn_on.gameObject.SetActive(showUp && canUpgrade);
        }
    }
}
