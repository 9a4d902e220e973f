/*
 * Turns touch and keyboard input into button and movement states on the shared
 * GSGameJoystickInputPayload instance. OnInitialize registers the movement joystick; InitUI, which
 * must follow it, picks the Skill1 or Skill2 container for the chosen mode, wires the sneak, fire
 * and trick controls and caches the trick widgets that UpdatePowerProgress drives. OnUpdate keeps
 * a held fire button asserted and releases the trick press once its timer ends.
 */
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Controllers.Joystick;
using DALRITRO.Basic.FixNum;
using System;
using UnityEngine;
using UnityEngine.UI;
using UT_Core;
using UT_Utility;

namespace UT_Windows
{
    public class InGameSyncWindow : Window
    {
        private Button m_trickButton;
        private Image m_trickImage;
        private CanvasGroup m_trickMask;
        private GameObject m_highlight;
        private GameObject m_circulation;

        private Joystick m_jMove;
        private bool isFireDown;
        private ControlPanelMode mUIMode = ControlPanelMode.SingleStick;
        /// <summary>
        /// Enum values double as node suffixes: SetControlPanelEnable builds "Skill" + (int)UIMode,
        /// so DualStick maps to Skill1 and SingleStick to Skill2, matching the containers InitUI
        /// picks.
        /// </summary>
        public enum ControlPanelMode
        {
            None = 0,
            DualStick = 1,
            SingleStick = 2
        }

        private FiniteTime clickTime = new FiniteTime();

        public InGameSyncWindow() { }

        public ControlPanelMode UIMode { get { return mUIMode; } private set { mUIMode = value; } }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // The first callback feeds the Horizontal and Vertical input axes into the joystick,
            // so the standard Unity input axes can drive the stick as well.
            m_jMove = Joystick.Register(gameObject, "JMove", 100, 0.2f, 0.8f, true, true,
                (pressKey) =>
                {
                    float dx = Input.GetAxis("Horizontal");
                    float dz = Input.GetAxis("Vertical");
                    pressKey(dx, dz);
                },
                (halo, position, touched) =>
                {
                    // While touched, the halo is rotated to point along the stick: Atan2 gives the
                    // angle from the x axis, so a position of (0, 1) yields 90 degrees.
                    if (touched)
                    {
                        position.Normalize();
                        RectTransform rt = halo.GetComponent<RectTransform>();
                        Vector3 rotation = new Vector3(0, 0, Mathf.Atan2(position.y, position.x) * Mathf.Rad2Deg);
                        rt.localRotation = Quaternion.Euler(rotation);
                    }
                });
        }

        public void InitUI(ControlPanelMode mode)
        {
            UIMode = mode;

            GameObject skillContainer;
            // Any mode other than DualStick, None included, takes the single-stick layout in
            // Skill2, where fire is a plain button reporting press and release.
            if (UIMode == ControlPanelMode.DualStick)
            {
                skillContainer = GetGameObject("Skill1");
                HideNode("Skill2");
                // In dual-stick mode fire comes from a second joystick, JFire, whose halo follows
                // the stick position; no keyboard callback is given for it.
                Joystick.Register(skillContainer, "JFire", 100, 0.2f, 0.8f, true, true, null,
                    (halo, position, touched) =>
                    {
                        RectTransform rt = halo.GetComponent<RectTransform>();
                        rt.anchoredPosition = position;
                    });
            }
            else
            {
                skillContainer = GetGameObject("Skill2");
                HideNode("Skill1");
                var fire = GetGameObject(skillContainer, "fire");
                Helper.AddTrigger(fire, UnityEngine.EventSystems.EventTriggerType.PointerDown, OnFireDown);
                Helper.AddTrigger(fire, UnityEngine.EventSystems.EventTriggerType.PointerUp, OnFireUp);
            }
            var sneak = GetGameObject(skillContainer, "sneak");
            Helper.AddTrigger(sneak, UnityEngine.EventSystems.EventTriggerType.PointerDown, OnSneakDown);
            Helper.AddTrigger(sneak, UnityEngine.EventSystems.EventTriggerType.PointerUp, OnSneakUp);

            AttachButton(skillContainer, "trick", OnTrick);
            m_trickButton = GetComponent<Button>(skillContainer, "trick");
            m_trickImage = GetComponent<Image>(skillContainer, "trick/mask");
            m_trickMask = GetComponent<CanvasGroup>(skillContainer, "trick/halo");
            m_highlight = GetGameObject(skillContainer, "trick/highlight");
            m_circulation = GetGameObject(skillContainer, "trick/circulation");

            // The container stays hidden while the move joystick is closed; SetControlPanelEnable
            // later shows it together with the joysticks.
            skillContainer.SetActive(m_jMove.IsOpened);
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
            // Both names are unregistered whichever mode was used, so JFire is released too when
            // dual-stick mode registered it.
            Joystick.Unregister("JMove");
            Joystick.Unregister("JFire");
        }

        /// <summary>
        /// Sneak maps to InputButton.Skill1: Clicked while pressed, None once released.
        /// </summary>
        private void OnSneakDown(UnityEngine.EventSystems.BaseEventData data)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1, InputButtonState.Clicked);
        }
        private void OnSneakUp(UnityEngine.EventSystems.BaseEventData data)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1, InputButtonState.None);
        }
        private void OnFireDown(UnityEngine.EventSystems.BaseEventData data)
        {
            isFireDown = true;
            // The face direction is the payload's current MoveForward converted by ToNoneFix, so a
            // shot faces the current move direction.
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked)
            .SetFaceForward(GSGameJoystickInputPayload.Instance.Payload.MoveForward.ToNoneFix());
        }
        private void OnFireUp(UnityEngine.EventSystems.BaseEventData data)
        {
            isFireDown = false;
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.None);
        }

        /// <summary>
        /// Trick maps to InputButton.Skill2; its state is cleared not on release but by OnUpdate
        /// once clickTime ends.
        /// </summary>
        private void OnTrick(Button button, params object[] args)
        {
            GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2, InputButtonState.Clicked);

            clickTime.Start(1f, 0f, false);
        }

        protected override void OnUpdate(float deltaTime)
        {
            // Re-sent every frame while fire is held, so the face direction keeps following
            // MoveForward as movement changes.
            if(isFireDown)
            {
                GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire, InputButtonState.Clicked)
                .SetFaceForward(GSGameJoystickInputPayload.Instance.Payload.MoveForward.ToNoneFix());
            }
            // Checking isRunning first makes the release happen once; Stop keeps later frames from
            // repeating it.
            if(clickTime.isRunning && clickTime.isEnd)
            {
                GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2, InputButtonState.None);
                clickTime.Stop();
            }
            base.OnUpdate(deltaTime);
        }

        /// <summary>
        /// progress is the fill fraction; only m_trickImage is null-checked, so InitUI must have
        /// cached the other trick widgets first.
        /// </summary>
        internal void UpdatePowerProgress(float progress)
        {
            if (null != m_trickImage)
            {
                m_trickImage.fillAmount = progress;
            }
            // At 1 or above the trick is ready and clickable; below 1 the mask alpha is 0.1 at
            // exactly 0 and 0.5 otherwise, so 0.3 gives 0.5, and the button is disabled.
            if (progress >= 1f)
            {
                m_highlight.SetActive(true);
                m_circulation.SetActive(true);
                m_trickMask.alpha = 0f;
                m_trickButton.interactable = true;
            }
            else
            {
                m_highlight.SetActive(false);
                m_circulation.SetActive(false);

                if (progress == 0f)
                {
                    m_trickMask.alpha = 0.1f;
                }
                else
                {
                    m_trickMask.alpha = 0.5f;
                }
                m_trickButton.interactable = false;
            }
        }
        public void SetControlPanelEnable(bool enable)
        {
            if (enable)
            {
                Joystick.OpenAll();
                ShowNode("Skill" + (int)UIMode);
            }
            else
            {
                Joystick.CloseAll();
                HideNode("Skill" + (int)UIMode);
            }
        }

        /// <summary>
        /// Toggles the circulation effect under sneak in the same container InitUI chose: Skill1
        /// for DualStick, Skill2 otherwise.
        /// </summary>
        public void ShowSneakEffect(bool isShow)
        {
            if (UIMode == ControlPanelMode.DualStick)
            {
                if (isShow)
                {
                    ShowNode("Skill1/sneak/circulation");
                }
                else
                {
                    HideNode("Skill1/sneak/circulation");
                }
            }
            else
            {
                if (isShow)
                {
                    ShowNode("Skill2/sneak/circulation");
                }
                else
                {
                    HideNode("Skill2/sneak/circulation");
                }
            }
        }
    }
}
