/*
 * Keeps a static registry of on-screen sticks, found by their GameObject name, and turns pointer
 * input on each into a clamped offset for an attached IJoystickController. Register builds a stick
 * around a UI object with "halo" and "touch" children and hooks pointer down, drag and up. The
 * stick ignores input until Open or OpenAll. Pointer handlers move the knob and call OnBegin,
 * OnControl and OnEnd. Refresh, called each frame, polls key axes through pressEvent, tweens a
 * released knob back to rest and lets the controller render.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UT_Core;
using UT_UI;
using UT_Utility;

namespace Assets.Target.Common.Controllers.Joystick
{
    public class Joystick
    {
        /// <summary>
        /// Empty once OnDestroy drops the GameObject, so a destroyed stick no longer matches a real
        /// name in Find.
        /// </summary>
        public string Name
        {
            get
            {
                if (this.m_gameObject == null)
                {
                    return string.Empty;
                }
                return this.m_gameObject.name;
            }
        }

        /// <summary>
        /// Fetched lazily from Agent.windows. OnDestroy clears it, so a later read fetches it
        /// again. GetAxis uses its worldCamera.
        /// </summary>
        public Canvas Canvas
        {
            get
            {
                if (this.m_canvas == null)
                {
                    this.m_canvas = Agent.windows.transform.GetComponent<Canvas>();
                }
                return this.m_canvas;
            }
            private set
            {
                this.m_canvas = value;
            }
        }

        /// <summary>
        /// False after Register, so pointer events and Refresh skip the stick until it is opened.
        /// </summary>
        public bool IsOpened
        {
            get;
            private set;
        }

        /// <summary>
        /// True for a pointer hold or for a key press seen by PressKey, but only while the stick is
        /// opened.
        /// </summary>
        public bool Touched
        {
            get
            {
                return this.IsOpened && (this.m_isTouched || this.m_isPressed);
            }
        }

        public bool FixedCamera { get; private set; }

        /// <summary>
        /// When Find matches the name GetFileName takes from path, returns the existing stick and
        /// ignores the new arguments. Returns null when path finds no object. Find compares against
        /// GameObject names, so reuse depends on that name matching the object's name.
        /// </summary>
        public static Joystick Register(GameObject root, string path, float radius, float tweenTime, float alpha, bool fixedToucher, bool fixedCamera, Action<Action<float, float>> pressEvent, Action<GameObject, Vector2, bool> haloEvent = null)
        {
            string fileName = Helper.GetFileName(path, string.Empty);
            Joystick joystick = Joystick.Find(fileName);
            if (joystick == null)
            {
                GameObject gameObject = Helper.FindGameObjectByPath(root, path);
                if (gameObject != null)
                {
                    joystick = new Joystick();
                    joystick.OnCreate(gameObject, radius, tweenTime, alpha, fixedToucher, fixedCamera, pressEvent, haloEvent);
                    Joystick.m_joysticks.Add(joystick);
                }
            }
            return joystick;
        }

        /// <summary>
        /// Removes the stick from the registry before tearing it down; returns false when no stick
        /// has that name.
        /// </summary>
        public static bool Unregister(string name)
        {
            Joystick joystick = Joystick.Find(name);
            if (joystick == null)
            {
                return false;
            }
            Joystick.m_joysticks.Remove(joystick);
            joystick.OnDestroy();
            return true;
        }

        public static void Open(string name)
        {
            Joystick joystick = Joystick.Find(name);
            if (joystick == null)
            {
                return;
            }
            joystick.OnOpen();
        }

        public static void Close(string name)
        {
            Joystick joystick = Joystick.Find(name);
            if (joystick == null)
            {
                return;
            }
            joystick.OnClose();
        }

        /// <summary>
        /// A closed stick, a missing knob or a UI window under the pointer skips that stick for
        /// the frame; the others still render.
        /// </summary>
        public static void Refresh(float deltaTime, bool isforce = false)
        {
            // The list is walked with foreach, so nothing that OnRender calls may Register or
            // Unregister a stick. isforce renders every stick, closed ones included.
            foreach (Joystick joystick in Joystick.m_joysticks)
            {
                if (!isforce && (!joystick.IsOpened || joystick.m_rtToucher == null || UIWindow.HitTest() != null))
                {
                    continue;
                }
                joystick.OnRender(deltaTime);
            }
        }

        public static void OpenAll()
        {
            Joystick.m_joysticks.ForEach(delegate (Joystick joystick)
            {
                joystick.OnOpen();
            });
        }

        public static void CloseAll()
        {
            Joystick.m_joysticks.ForEach(delegate (Joystick joystick)
            {
                joystick.OnClose();
            });
        }

        /// <summary>
        /// Returns the first stick with that name, or null.
        /// </summary>
        public static Joystick Find(string name)
        {
            return Joystick.m_joysticks.Find((Joystick target) => target.Name == name);
        }

        /// <summary>
        /// Returns null when no controller is attached or when it is not a T.
        /// </summary>
        public T GetController<T>() where T : class, IJoystickController
        {
            return this.m_iJoystickController as T;
        }

        /// <summary>
        /// A touch still held when the stick was closed is cleared here, because OnPointerUp
        /// ignores releases on a closed stick.
        /// </summary>
        protected virtual void OnOpen()
        {
            this.IsOpened = true;
            if (this.m_isTouched)
            {
                this.m_isTouched = false;
                this.m_rtToucher.anchoredPosition = Vector2.zero;
                this.m_rtJoystick.anchoredPosition = this.m_ptOriginal;
                this.m_canvasGroup.alpha = 1f;
            }
            if (this.m_gameObject != null)
            {
                this.m_gameObject.SetActive(true);
            }
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnOpen();
            }
        }

        /// <summary>
        /// Resets the knob, base and alpha every time but leaves m_isTouched for OnOpen to clear.
        /// The controller gets OnClose, not OnEnd.
        /// </summary>
        protected virtual void OnClose()
        {
            this.IsOpened = false;
            this.m_rtToucher.anchoredPosition = Vector2.zero;
            this.m_rtJoystick.anchoredPosition = this.m_ptOriginal;
            this.m_canvasGroup.alpha = 1f;
            if (this.m_gameObject != null)
            {
                this.m_gameObject.SetActive(false);
            }
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnClose();
            }
        }

        /// <summary>
        /// The old controller gets OnExit and is returned, or null if there was none. The new one
        /// is built by its parameterless constructor and gets OnEnter with args.
        /// </summary>
        public IJoystickController Attach<TC>(params object[] args) where TC : IJoystickController, new()
        {
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnExit();
            }
            IJoystickController result = this.m_iJoystickController;
            this.m_iJoystickController = Activator.CreateInstance<TC>();
            this.m_iJoystickController.OnEnter(args);

            return result;
        }

        public IJoystickController Detach()
        {
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnExit();
            }
            IJoystickController result = this.m_iJoystickController;
            this.m_iJoystickController = null;
            return result;
        }

        /// <summary>
        /// Requires a RectTransform on the root, whose current position becomes the rest point,
        /// plus children named "halo" and "touch", the latter with a CanvasGroup and a
        /// RectTransform. Because m_escapeTime starts at 0, the first renders run a return tween
        /// that keeps the knob at zero and moves alpha from m_alpha to 1.
        /// </summary>
        protected void OnCreate(GameObject gameObject, float radius, float tweenTime, float alpha, bool fixedToucher, bool fixedCamera, Action<System.Action<float, float>> pressEvent, Action<GameObject, Vector2, bool> haloEvent = null)
        {
            this.m_gameObject = gameObject;
            this.m_radius = radius;
            this.m_tweenTime = tweenTime;
            this.m_alpha = alpha;
            this.m_fixedToucher = fixedToucher;
            this.FixedCamera = fixedCamera;
            this.m_haloEvent = haloEvent;
            this.m_pressEvent = pressEvent;
            this.m_escapeTime = 0f;
            this.m_halo = Helper.FindGameObjectByPath(this.m_gameObject, "halo");
            this.m_halo.SetActive(false);
            this.m_rtJoystick = this.m_gameObject.GetComponent<RectTransform>();
            this.m_ptContainer = (this.m_ptOriginal = this.m_rtJoystick.anchoredPosition);
            GameObject touch = Helper.FindGameObjectByPath(this.m_gameObject, "touch");
            this.m_canvasGroup = touch.GetComponent<CanvasGroup>();
            this.m_canvasGroup.alpha = 0.8f;
            this.m_rtToucher = touch.GetComponent<RectTransform>();
            Helper.AddTrigger(this.m_gameObject, EventTriggerType.PointerDown, new Helper.trigger(this.OnPointerDown));
            Helper.AddTrigger(this.m_gameObject, EventTriggerType.Drag, new Helper.trigger(this.OnDrag));
            Helper.AddTrigger(this.m_gameObject, EventTriggerType.PointerUp, new Helper.trigger(this.OnPointerUp));
        }

        /// <summary>
        /// Triggers are removed before m_gameObject is cleared, since RemoveTrigger needs the
        /// object. The object itself is left active and the controller is not notified.
        /// </summary>
        protected void OnDestroy()
        {
            this.Canvas = null;
            this.m_rtJoystick = null;
            this.m_rtToucher = null;
            this.m_canvasGroup = null;
            this.m_iJoystickController = null;
            this.m_haloEvent = null;
            this.m_halo = null;
            Helper.RemoveTrigger(this.m_gameObject, EventTriggerType.PointerDown);
            Helper.RemoveTrigger(this.m_gameObject, EventTriggerType.Drag);
            Helper.RemoveTrigger(this.m_gameObject, EventTriggerType.PointerUp);
            this.m_gameObject = null;
        }

        protected void OnRender(float deltaTime)
        {
            // The key axes are read once a frame, as a touch would be.
            if (this.m_pressEvent != null)
            {
                this.m_pressEvent(this.PressKey);
            }
            // After a release the knob and base ease back over m_tweenTime. With 0.2 s and 0.05 s
            // frames, t runs 0.25, 0.5, 0.75, 1. Lerp clamps t, so a larger last step still stops
            // at rest, and the next frame takes the else branch.
            if (!this.m_isTouched)
            {
                if (this.m_escapeTime >= 0f && this.m_escapeTime < this.m_tweenTime)
                {
                    this.m_escapeTime += deltaTime;
                    float t = this.m_escapeTime / this.m_tweenTime;
                    Vector2 toucher = Vector2.Lerp(this.m_ptUpdate, Vector2.zero, t);
                    if (this.m_haloEvent != null)
                    {
                        this.m_haloEvent(this.m_halo, toucher, this.Touched);
                    }
                    this.m_rtToucher.anchoredPosition = toucher;
                    this.m_rtJoystick.anchoredPosition = Vector2.Lerp(this.m_ptContainer, this.m_ptOriginal, t);
                    this.m_canvasGroup.alpha = Mathf.Lerp(this.m_alpha, 1f, t);
                }
                else
                {
                    // With the tween finished, the stored positions snap to rest and the halo
                    // hides.
                    this.m_ptUpdate = Vector2.zero;
                    this.m_ptContainer = this.m_ptOriginal;
                    this.m_halo.SetActive(false);
                }
            }
            // The controller renders every frame, touched or not.
            if (this.m_iJoystickController == null)
            {
                return;
            }
            this.m_iJoystickController.OnRender(deltaTime);
        }

        /// <summary>
        /// A second pointer down while already touched moves the knob and takes over TouchID, but
        /// does not call OnBegin again.
        /// </summary>
        protected void OnPointerDown(BaseEventData data)
        {
            if (!this.IsOpened || UIWindow.HitTest() != null)
            {
                return;
            }
            PointerEventData pointerEventData = data as PointerEventData;
            this.m_halo.SetActive(true);
            this.m_ptUpdate = this.GetAxis(pointerEventData.position);
            this.m_rtToucher.anchoredPosition = this.m_ptUpdate;
            this.m_canvasGroup.alpha = this.m_alpha;
            this.TouchID = pointerEventData.pointerId;
            if (!this.m_isTouched)
            {
                this.m_isTouched = true;
                if (this.m_iJoystickController != null)
                {
                    this.m_iJoystickController.OnBegin(this.m_ptUpdate.x, this.m_ptUpdate.y);
                }
            }
        }

        /// <summary>
        /// Only continues a touch begun by OnPointerDown on this stick. A drag over a UI window is
        /// dropped without ending the touch.
        /// </summary>
        protected void OnDrag(BaseEventData data)
        {
            if (!this.IsOpened || UIWindow.HitTest() != null || !this.m_isTouched)
            {
                return;
            }
            PointerEventData pointerEventData = data as PointerEventData;
            this.m_ptUpdate = this.GetAxis(pointerEventData.position);
            this.m_rtToucher.anchoredPosition = this.m_ptUpdate;
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnControl(this.m_ptUpdate.x, this.m_ptUpdate.y);
            }
        }

        /// <summary>
        /// The final axis is computed before OnEnd, and m_escapeTime is reset so OnRender starts
        /// the return tween. A release over a UI window still ends the touch.
        /// </summary>
        protected void OnPointerUp(BaseEventData data)
        {
            if (!this.IsOpened)
            {
                return;
            }
            PointerEventData pointerEventData = data as PointerEventData;
            // m_isTouched is cleared before GetAxis, so the halo event raised there already
            // reports Touched as false unless a key is held.
            this.m_isTouched = false;
            this.m_ptUpdate = this.GetAxis(pointerEventData.position);
            this.m_escapeTime = 0f;
            if (this.m_iJoystickController != null)
            {
                this.m_iJoystickController.OnEnd(this.m_ptUpdate.x, this.m_ptUpdate.y);
            }
            this.TouchID = -1;
        }

        /// <summary>
        /// Converts the screen point into the stick's local space and clamps its length to
        /// m_radius. With radius 100 and a local point of (0, 200), distance is 200, length 100 and
        /// axis (0, 100). With m_fixedToucher false the base also moves 100 along (0, 1) to follow
        /// the finger, and the return tween later brings it back. A local point of zero gives
        /// direction (0, -1) but length 0, so the axis is zero.
        /// </summary>
        private Vector2 GetAxis(Vector2 position)
        {
            Vector2 local;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(this.m_rtJoystick, position, this.Canvas.worldCamera, out local);
            float distance = local.magnitude;
            float length = Mathf.Min(this.m_radius, distance);
            local.Normalize();
            float x = local.x;
            // y is rebuilt from x with the sign of local.y, which keeps the direction a unit
            // vector.
            float y = Mathf.Sqrt(1f - x * x) * (local.y <= 0f ? -1f : 1f);
            Vector2 direction = new Vector2(x, y);
            Vector2 axis = direction * length;
            if (!this.m_fixedToucher && distance > this.m_radius)
            {
                this.m_ptContainer += direction * (distance - length);
                this.m_rtJoystick.anchoredPosition = this.m_ptContainer;
            }
            if (this.m_haloEvent == null)
            {
                return axis;
            }
            this.m_haloEvent(this.m_halo, axis, this.Touched);
            return axis;
        }

        /// <summary>
        /// Passed to pressEvent each frame; axes with squared length above 1e-6 count as pressed.
        /// The change to pressed calls OnBegin, later frames call OnControl, and the change back
        /// calls OnEnd with the near-zero axes. This state is tracked apart from m_isTouched, so a
        /// touch and a key press each call OnBegin.
        /// </summary>
        private void PressKey(float fX, float fY)
        {
            float sqrMagnitude = fX * fX + fY * fY;
            if (sqrMagnitude > 1E-06f)
            {
                if (!this.m_isPressed)
                {
                    this.m_isPressed = true;
                    if (this.m_iJoystickController != null)
                    {
                        this.m_iJoystickController.OnBegin(fX, fY);
                    }
                }
                else if (this.m_iJoystickController != null)
                {
                    this.m_iJoystickController.OnControl(fX, fY);
                }
            }
            else if (this.m_isPressed)
            {
                this.m_isPressed = false;
                if (this.m_iJoystickController != null)
                {
                    this.m_iJoystickController.OnEnd(fX, fY);
                }
            }
        }

        /// <summary>
        /// Shared by all sticks; Register is the only method that adds to it and Unregister the
        /// only one that removes.
        /// </summary>
        private static List<Joystick> m_joysticks = new List<Joystick>();

        /// <summary>
        /// pointerId of the latest pointer down, or -1 when no pointer is held.
        /// </summary>
        public int TouchID = -1;

        private GameObject m_gameObject;

        private Canvas m_canvas;

        /// <summary>
        /// These defaults are replaced by the values passed to OnCreate.
        /// </summary>
        private float m_radius = 100f;

        private float m_tweenTime = 0.2f;

        private float m_alpha = 0.5f;

        private bool m_isTouched;

        private bool m_isPressed;

        private RectTransform m_rtJoystick;

        private RectTransform m_rtToucher;

        private CanvasGroup m_canvasGroup;

        /// <summary>
        /// Rest position of the base and the target of the return tween.
        /// </summary>
        private Vector2 m_ptOriginal;

        /// <summary>
        /// Last clamped knob offset; the return tween starts from it.
        /// </summary>
        private Vector2 m_ptUpdate;

        /// <summary>
        /// Current base position; it differs from m_ptOriginal only after GetAxis has dragged it.
        /// </summary>
        private Vector2 m_ptContainer;

        /// <summary>
        /// Seconds into the return tween; OnPointerUp resets it to 0.
        /// </summary>
        private float m_escapeTime;

        private IJoystickController m_iJoystickController;

        /// <summary>
        /// When true, the base never follows the finger.
        /// </summary>
        private bool m_fixedToucher;

        /// <summary>
        /// Receives the halo object, the axis and Touched whenever the axis is recomputed or the
        /// tween steps.
        /// </summary>
        private Action<GameObject, Vector2, bool> m_haloEvent;

        /// <summary>
        /// OnRender passes PressKey to it each frame.
        /// </summary>
        private Action<Action<float, float>> m_pressEvent;

        private GameObject m_halo;
    }
}
