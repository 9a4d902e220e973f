/*
 * Drives the on-screen controls of the in-game tutorial: a joystick fed from the Horizontal and
 * Vertical axes, and fire, sneak and trick buttons that set button states on the shared
 * GSGameJoystickInputPayload. Fire is held between pointer down and up, and OnUpdate resends the
 * press on each frame in between; the trick press is released by a timer instead of by the
 * pointer. UpatePower turns the role's power into the trick button's fill and enabled state and
 * runs one-shot callbacks stored on TutorialInGameModule. OnInitialize must run first, since the
 * other methods use the components it resolves.
 */
using Assets.Target.App.Game.Battle;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Controllers.Joystick;
using chameleon.sync.controllers.game.actors.role;
using DALRITRO.AbilitySystem.Properties;
using DALRITRO.Basic.FixNum;
using SC.Network.Http;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UT_Action;
using UT_Core;
using UT_Data;
using UT_EventHandler;
using UT_Modules;
using UT_Utility;

namespace UT_Windows {
    public class TutorialInGameWindow : Window {
        /// <summary>
        /// Started by a trick press; once it is running and has ended, OnUpdate calls OnTrickUp, so
        /// Skill2 is released by this timer and not by a pointer-up event.
        /// </summary>
        private FiniteTime m_clickTime = new FiniteTime();

        // 宿主模块
        private TutorialInGameModule m_targetModule;

        // 技能按钮
        private Button m_trickButton;
        private Image m_trickImage;
        /// <summary>
        /// CanvasGroup of the trick/halo node; UpatePower sets its alpha to 0 when power is full,
        /// 0.1 when power is empty and 0.5 in between.
        /// </summary>
        private CanvasGroup m_trickMask;
        private GameObject m_highlight;
        private GameObject m_circulation;
        private Button m_fireButton;
        private Button m_sneakButton;
        // 按钮状态
        private bool m_trickActive;
        /// <summary>
        /// These three flags hold the button visibility saved by SetControllerPanelEnable(false)
        /// and restored by SetControllerPanelEnable(true); until a disable has happened they are
        /// false.
        /// </summary>
        private bool m_fireActive;
        private bool m_sneakActive;

        /// <summary>
        /// True from fire pointer down until pointer up or until the fire button is hidden; while
        /// it is set, OnUpdate repeats the Clicked state every frame.
        /// </summary>
        private bool m_isFireDown;
        /// <summary>
        /// Last power value drawn by UpatePower; OnShow sets it to -1, so the next call redraws
        /// whenever power differs from -1.
        /// </summary>
        private float m_lastPower;

        public TutorialInGameWindow() {

        }

        protected override void OnInitialize() {
            base.OnInitialize();

            // 获取宿主模块
            m_targetModule = (TutorialInGameModule)m_module;
            // 初始化游戏控制
            Joystick.Register(gameObject, "JMove", 100, 0.2f, 0.8f, true, true,
                        delegate (Action<float, float> pressKey) {
                            // 设置百分比移动量为当前轴向的输出结果
                            float xPercent = UnityEngine.Input.GetAxis("Horizontal");
                            float yPercent = UnityEngine.Input.GetAxis("Vertical");
                            // 返回百分比移动
                            pressKey(xPercent, yPercent);
                        },
                        delegate (GameObject halo, Vector2 position, bool touched) {
                            // The halo points along the stick only while touched: position (0, 1)
                            // normalizes to (0, 1) and Atan2(1, 0) gives 90 degrees, so the halo
                            // turns 90 degrees about Z.
                            if (touched) {
                                RectTransform rt = halo.GetComponent<RectTransform>();
                                position = position.normalized;
                                Vector3 euler = new Vector3(0.0f, 0.0f, Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg);
                                rt.transform.localRotation = Quaternion.Euler(euler);
                            }
                        });

            InitUI();
        }

        protected override void OnFinalize() {
            base.OnFinalize();

            // 释放摇杆监听
            Joystick.Unregister("JMove");
        }

        protected override void OnUpdate(float deltaTime) {
            // The press is resent on every frame while fire is held, each time with the current
            // MoveForward as the facing, so the facing follows movement during a hold.
            if (m_isFireDown) {
                // 发布开火按住事件
                GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked)
                                                .SetFaceForward(FixHelper.ToNoneFix(GSGameJoystickInputPayload.Instance.Payload.MoveForward));
            }

            // OnTrickUp stops the timer, so this release runs once per trick press.
            if (m_clickTime.isRunning && m_clickTime.isEnd) {
                OnTrickUp();
            }

            base.OnUpdate(deltaTime);
        }

        protected override void OnShow() {
            base.OnShow();

            m_lastPower = -1;
        }

        private void InitUI() {
            HideNode("Skill1");

            GameObject GO_Skill2 = GetGameObject("Skill2");
            GO_Skill2.SetActive(true);

            {
                // 开火按钮
                GameObject fire = GetGameObject(GO_Skill2, "fire");
                // Separate pointer down and up triggers let fire and sneak be held, unlike the
                // trick button, which only has a click handler.
                fire.AddTrigger(EventTriggerType.PointerDown, OnFireDown);
                fire.AddTrigger(EventTriggerType.PointerUp, OnFireUp);
            }

            {
                // 隐身按钮
                GameObject sneak = GetGameObject(GO_Skill2, "sneak");
                sneak.AddTrigger(EventTriggerType.PointerDown, OnSneakDown);
                sneak.AddTrigger(EventTriggerType.PointerUp, OnSneakUp);
            }

            {
                // 技能按钮
                AttachButton(GO_Skill2, "trick", OnTrickDown);
                // The trick button only has the click handler attached above; its release comes
                // from m_clickTime in OnUpdate.
                m_trickButton = GetComponent<Button>(GO_Skill2, "trick");
                m_trickImage = GetComponent<Image>(GO_Skill2, "trick/mask");
                m_trickMask = GetComponent<CanvasGroup>(GO_Skill2, "trick/halo");
                m_highlight = GetGameObject(GO_Skill2, "trick/highlight");
                m_circulation = GetGameObject(GO_Skill2, "trick/circulation");
            }

            // 获取按钮控件组件
            m_fireButton = GetComponent<Button>(GO_Skill2, "fire");
            m_sneakButton = GetComponent<Button>(GO_Skill2, "sneak");
        }

        private void OnFireDown(BaseEventData data) {
            m_isFireDown = true;

            // 发布开火按下事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked)
                                                .SetFaceForward(FixHelper.ToNoneFix(GSGameJoystickInputPayload.Instance.Payload.MoveForward));
        }

        private void OnFireUp(BaseEventData data) {
            m_isFireDown = false;

            // 发布开火松开事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.None);
        }

        /// <summary>
        /// Also raises the module's OnSneakDown flag; nothing in this window sets it back.
        /// </summary>
        private void OnSneakDown(BaseEventData data) {
            // 发布放技能1按下事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1, InputButtonState.Clicked);

            m_targetModule.OnSneakDown = true;
        }

        private void OnSneakUp(BaseEventData data) {
            // 发布放技能1松开事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1, InputButtonState.None);
        }

        private void OnTrickDown(Button button, params object[] args) {
            // 发布放技能2按下事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2, InputButtonState.Clicked);

            // Each press calls Start again on m_clickTime, which OnUpdate watches in order to send
            // the release.
            m_clickTime.Start(1, 0, false);
        }

        /// <summary>
        /// Called by the timer check in OnUpdate and when the trick button is hidden; stopping the
        /// timer keeps OnUpdate from sending the release a second time.
        /// </summary>
        private void OnTrickUp() {
            // 发布放技能2松开事件
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2, InputButtonState.None);

            m_clickTime.Stop();
        }

        /// <summary>
        /// Does nothing when there is no local role or when power equals the last drawn value.
        /// Otherwise the cap comes from the profession's growth table at the user role's
        /// PowerLevel: power 30 with a cap of 60 gives a fill of 0.5, a halo alpha of 0.5 and a
        /// disabled button, while power 80 is clamped to 60 and counts as full.
        /// </summary>
        internal void UpatePower() {
            if (LogicRole.Self == null) { return; }

            float power = (float)LogicRole.Self.AbilitySystem.Properties[PropertyKey.Power].Value;
            if (m_lastPower == power) { return; }
            
            m_lastPower = power;

            int id = LogicRole.Self.Session.Profession;
            HttpSession.UserRole role = UT_Core.Singleton<HttpClient>.singleton.Session.GetUserRole(id);
            if (role == null) { return; }

            DRoleGrow roleGrow = DRoleGrow.GetRoleGrow(id);
            float maxPower = roleGrow.GetPowerGrow(role.PowerLevel);
            // Mathf.Min caps the ratio at 1, so power above the cap still reads as full.
            float powerPercent = Mathf.Min(power, maxPower) / maxPower;

            if (null != m_trickImage) {
                m_trickImage.fillAmount = powerPercent;
            }

            // 是否满能量
            if (powerPercent == 1.0f) {
                // An exact comparison works here because a clamped power divided by the same cap
                // yields exactly 1.0.
                m_highlight.SetActive(true);
                m_circulation.SetActive(true);
                m_trickMask.alpha = 0;
                m_trickButton.interactable = true;

                // 回调满能量引导事件
                if (m_targetModule.OnPowerFull != null) {
                    // Each callback is cleared after it runs, so a tutorial step that waits for
                    // full or lacking power fires at most once.
                    m_targetModule.OnPowerFull();
                    m_targetModule.OnPowerFull = null;
                }
            }
            else {
                m_highlight.SetActive(false);
                m_circulation.SetActive(false);
                if (powerPercent == 0) {
                    m_trickMask.alpha = 0.1f;
                }
                else {
                    m_trickMask.alpha = 0.5f;
                }
                m_trickButton.interactable = false;

                // 回调缺能量引导事件
                if (m_targetModule.OnPowerLack != null) {
                    m_targetModule.OnPowerLack();
                    m_targetModule.OnPowerLack = null;
                }
            }
        }

        /// <summary>
        /// Skill1 is hidden again before the toggle. Hiding also releases trick and fire, so no
        /// press stays active on a hidden button.
        /// </summary>
        public void SetFireAndTrickButtonVisible(bool visible) {
            HideNode("Skill1");
            this.m_trickButton.gameObject.SetActive(visible);
            this.m_fireButton.gameObject.SetActive(visible);

            if (visible == false) {
                OnTrickUp();
                // The fire-up handler ignores its event data, so null is passed.
                OnFireUp(null);
            }
        }
        public void SetSneakButtonVisible(bool visible)
        {
            HideNode("Skill1");
            this.m_sneakButton.gameObject.SetActive(visible);

            if (visible == false)
            {
                OnSneakUp(null);
            }
        }

        /// <summary>
        /// Shows or hides the sneak button's circulation and hand nodes together.
        /// </summary>
        public void ShowSneakEffect(bool isShow)
        {
            string circulation = "Skill2/sneak/circulation";
            string hand = "Skill2/sneak/hand";
            if(isShow)
            {
                ShowNode(circulation);
                ShowNode(hand);
            }
            else
            {
                HideNode(circulation);
                HideNode(hand);
            }
        }

        /// <summary>
        /// Disabling saves each button's activeSelf before hiding it, so a later enable restores
        /// the earlier set. This order matters, because saving after the hide would record false
        /// for all three; for the same reason, two disables in a row leave all three saved as
        /// false.
        /// </summary>
        public void SetControllerPanelEnable(bool enable) {
            if (enable) {
                Joystick.OpenAll();
                ShowNode("JMove");

                m_trickButton.gameObject.SetActive(m_trickActive);
                m_fireButton.gameObject.SetActive(m_fireActive);
                m_sneakButton.gameObject.SetActive(m_sneakActive);
            }
            else {
                Joystick.CloseAll();
                HideNode("JMove");

                m_trickActive = m_trickButton.gameObject.activeSelf;
                m_fireActive = m_fireButton.gameObject.activeSelf;
                m_sneakActive = m_sneakButton.gameObject.activeSelf;

                this.SetFireAndTrickButtonVisible(false);
                this.SetSneakButtonVisible(false);
            }
        }
    }
}
