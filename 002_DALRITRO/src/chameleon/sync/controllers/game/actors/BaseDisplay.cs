/*
 * Gives a scene object the render-side view of an actor: position, move and face directions and a
 * movement flag, each recorded in a dirty bitmask when it changes. TickRenderFrame calls
 * OnTickRenderFrame, then flushes the mask to OnPropertyChanged in one call and resets it.
 * Subclasses override the virtual hooks for init, release, layer and colour changes; if their
 * OnInitialize reports failure, the default post-init creates a cube as Root. Static and instance
 * helpers find a descendant by name and set layers over a whole hierarchy.
 */
using UnityEngine;
using System;

namespace chameleon.sync.controllers.game.actors {
	public class DisplayColorSchema {
		public Color Paint;
		public Color Effect;
		public Color RedMask;
		public Color GreenMask;
		public Color BlueMask;
	}


	public class BaseDisplay {
		/// <summary>
		/// Flags enum, so several changes combine in one mask; All = ~0 sets every bit.
		/// </summary>
		[Flags]
		public enum PropertyType {
			None = 0,
			Position = 1 << 0,
			MoveForward = 1 << 1,
			FaceForward = 1 << 2,
			MoveActived = 1 << 3,

			All = ~0
		}

		private Vector3 m_Position;
		private Vector2 m_MoveForward;
		private Vector2 m_FaceForward;
		private bool m_MoveActived;
		private DisplayColorSchema m_DisplayColorSchema;

		/// <summary>
		/// Starting at All makes the first flush report every property, e.g. pushing the initial
		/// position onto Root.
		/// </summary>
		private PropertyType m_PropertyDirtyFlag = PropertyType.All;

		public GameObject Root { get; protected set; }
        public bool IsInitialized { get; private set; }

		public Vector3 Position {
			get { return m_Position; }
			// Marks dirty only on a real change, so assigning the current value triggers no
			// update.
			set {
				if (m_Position != value) {
					m_Position = value;
					m_PropertyDirtyFlag |= PropertyType.Position;
				}
			}
		}

		public Vector2 MoveForward {
			get { return m_MoveForward; }
			set {
				if (m_MoveForward != value) {
					m_MoveForward = value;
					m_PropertyDirtyFlag |= PropertyType.MoveForward;
				}
			}
		}

		public Vector2 FaceForward {
			get { return m_FaceForward; }
			set {
				if (m_FaceForward != value) {
					m_FaceForward = value;
					m_PropertyDirtyFlag |= PropertyType.FaceForward;
				}
			}
		}

		public bool MoveActived {
			get { return m_MoveActived; }
			set {
				if (m_MoveActived != value) {
					m_MoveActived = value;
					m_PropertyDirtyFlag |= PropertyType.MoveActived;
				}
			}
		}

		/// <summary>
		/// Lets a caller force a property to be reported at the next flush without changing its
		/// value.
		/// </summary>
		public void AppendDirtyFlag(PropertyType flag) {
			m_PropertyDirtyFlag |= flag;
		}

		public void ClearDirtyFlag(PropertyType flag) {
			m_PropertyDirtyFlag &= ~flag;
		}

		/// <summary>
		/// Calls the hook once with the combined mask, then resets it to None in every case.
		/// </summary>
		public void PostPropertyUpdate() {
			if (m_PropertyDirtyFlag != PropertyType.None) {
				OnPropertyChanged (m_PropertyDirtyFlag);
			}

			m_PropertyDirtyFlag = PropertyType.None;
		}

		public int LayerID { get; private set; }

        /// <summary>
        /// OnPostInitialize runs after IsInitialized is set, so it can react to a failed
        /// OnInitialize; the return value reflects OnInitialize alone.
        /// </summary>
        public bool Initialize()
        {
            IsInitialized = OnInitialize();
			OnPostInitialize ();
			return IsInitialized;
        }

        public void Relese()
        {
			OnRelese();
        }

		public void TickRenderFrame (float deltaTime) {
			OnTickRenderFrame (deltaTime);
			OnPostTickRenderFrame (deltaTime);
		}

        public void AssignLayerById(int layerId)
        {
            OnAssignLayer(layerId);
        }

        public void AssignLayerByName(string layerName)
        {
            // Layer names Unity does not know give -1 and are ignored here.
            int id = LayerMask.NameToLayer(layerName);
            if (id >= 0)
            {
                AssignLayerById(id);
            }
        }

		public DisplayColorSchema DisplayColorSchema {
			get { return m_DisplayColorSchema;}
			// Assigning the same reference does nothing; null is stored but does not call the
			// hook.
			set { 
				if (m_DisplayColorSchema == value)
					return;
				
				m_DisplayColorSchema = value;
				if (m_DisplayColorSchema == null)
					return;
				OnChangeDisplayColorSchema (m_DisplayColorSchema);
			}
		}

		protected virtual bool OnInitialize()
        {
			return true;
        }

		protected virtual void OnPostInitialize() {
			if (!IsInitialized) {
				Root = GameObject.CreatePrimitive (PrimitiveType.Cube);
			}
		}

        protected virtual void OnRelese()
        {
			if (Root != null) {
				GameObject.Destroy (Root);
				Root = null;
			}
        }

        protected virtual void OnTickRenderFrame(float deltaTime)
        {
        }

		protected virtual void OnPostTickRenderFrame (float deltaTime) {
			PostPropertyUpdate();
		}

		/// <summary>
		/// The default only applies Position, and only once Root exists.
		/// </summary>
		protected virtual void OnPropertyChanged (PropertyType flag) {
			if (flag.HasFlag (PropertyType.Position) && Root != null) {
				Root.transform.position = Position;
			}
		}

        /// <summary>
        /// Sets the layer of the root object alone, whereas SetLayer walks every descendant.
        /// </summary>
        protected virtual void OnAssignLayer(int layerId)
        {
            if (Root == null)
            {
                return;
            }
            Root.layer = layerId;
        }

		protected virtual void OnChangeDisplayColorSchema(DisplayColorSchema schema) {

		}

		/// <summary>
		/// Depth-first search that checks the node itself before its children, compares names
		/// case-insensitively and returns the first match, or null.
		/// </summary>
		public static Transform GetChildByName (Transform root, string name) {
			if (root == null)
				return null;

			if (root.name.ToLower () == name.ToLower ())
				return root;

			foreach (Transform child in root) {
				Transform result = GetChildByName (child, name);
				if (result != null)
					return result;
			}

			return null;
		}

        private void SetLayer(Transform root, int layer)
        {
            if (root == null)
            {
                return;
            }
            root.gameObject.layer = layer;
            foreach (Transform child in root)
            {
                SetLayer(child, layer);
            }
        }

        /// <summary>
        /// Starts from Root.transform, so Root must already exist.
        /// </summary>
        public void SetLayer(int layer)
        {
            SetLayer(Root.transform, layer);
        }

        public void SetLayer(string layer)
        {
            int nLayer = LayerMask.NameToLayer(layer);
            SetLayer(nLayer);
        }

	}
}
