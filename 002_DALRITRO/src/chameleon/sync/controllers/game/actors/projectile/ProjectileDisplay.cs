/*
 * Displays a projectile by cloning a prefab loaded from an asset bundle path under the shared
 * roles transform. Init stores the owner and path, creates an EffectPlayer and calls Initialize;
 * the overrides load and clone the prefab, name and parent it, collect its renderers, bind the
 * effect player to the clone and take the owner's faction colours. Afterwards, property changes
 * move and turn the clone, and colour schema changes tint every collected renderer.
 */
using UnityEngine;
using UT_Core;

using chameleon.sync.controllers.game.actors.role;

using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Tools;

namespace chameleon.sync.controllers.game.actors.projectile
{
    public class ProjectileDisplay : BaseDisplay
    {
        private const float C_DEBUG_RELESE_DELAY = 2.0f;
        private const string C_DEBUGGER_KEY = "ProjectileDebugger_{0}_{1}";
        private LogicRole m_owner;
        private string m_bundlePath;
        private Transform m_parent;
        private Renderer[] m_rendererArray;
        private EffectPlayer m_effectPlayer;

        /// <summary>
        /// Set by callers and reset to zero on release; nothing in this class reads it.
        /// </summary>
        public float Radius
        {
            get;
            set;
        }

        public void Init(LogicRole owner, string bundlePath)
        {
            m_owner = owner;
            m_bundlePath = bundlePath;
            m_effectPlayer = new EffectPlayer();
            Initialize();
        }

        protected override bool OnInitialize()
        {
            base.OnInitialize();

            m_parent = Agent.roles.transform;

            // Without a path there is nothing to load, so initialisation fails.
            if (string.IsNullOrEmpty(m_bundlePath) == true)
            {
                return false;
            }

            string ownerName = "Projectile_Asset";

            if (m_owner != null)
            {
                ownerName = m_owner.Session.DisplayName;
            }

            // Outside the MOBA editor the prefab comes from an asset bundle; the agent name
            // carries the owner's display name, or Projectile_Asset when there is no owner.
            Agent agent = Agent.Create<Agent>(
                DebugToggles.UseMobaEditor ? ManifestType.Editor : ManifestType.AssetBundle,
                m_bundlePath,
                string.Format("Projectile_Asset_{0}", ownerName),
                m_parent.gameObject);

            if (agent == null)
            {
                return false;
            }

            if (Root != null)
            {
                GameObject.Destroy(Root);
            }
            // Works on a clone and destroys the loader agent right after; an earlier clone is
            // destroyed first so that re-initialising leaves only one.
            Root = GameObject.Instantiate(agent.gameObject);
            agent.Destroy();

            return true;
        }

        protected override void OnPostInitialize()
        {
            base.OnPostInitialize();

            string ownerName = "ownerless";

            if (m_owner != null)
            {
                ownerName = m_owner.Session.DisplayName;
            }

            Root.name = string.Format("Projectile_{0}_{1}", ownerName, Root.GetInstanceID());

            Root.transform.SetParent(m_parent, false);

            // With a path, renderers are collected for tinting and effects are parented to the
            // clone so they travel with it; otherwise the clone is hidden and effects go under the
            // roles transform.
            if (string.IsNullOrEmpty(m_bundlePath) == true)
            {
                Root.SetActive(false);
                m_effectPlayer.Init(m_parent, m_owner);
            }
            else
            {
                m_rendererArray = Root.transform.GetComponentsInChildren<Renderer>();
                m_effectPlayer.Init(Root.transform, m_owner);
            }

            if (m_owner != null)
            {
                PaintManagerModule module = Module.FindModule<PaintManagerModule>();

                if (module != null)
                {
                    // Unlike EffectDisplay, the owner's faction is used as it is, with no
                    // inversion.
                    this.DisplayColorSchema = module.GetColorSchema(m_owner.Session.Faction);
                }
            }
        }

        protected override void OnRelese()
        {
            m_owner = null;
            m_bundlePath = string.Empty;
            Radius = 0.0f;
            m_rendererArray = null;
            if (m_effectPlayer != null)
            {
                m_effectPlayer.Release();
                m_effectPlayer = null;
            }
            base.OnRelese();
        }

        protected override void OnPropertyChanged(PropertyType flag)
        {
            base.OnPropertyChanged(flag);

            // The flag is a bit set, so a single change can both move and turn the clone.
            if ((flag & PropertyType.Position) != 0)
            {
                Root.transform.position = Position;
            }

            if ((flag & PropertyType.MoveForward) != 0)
            {
                // A zero direction carries no heading, so the clone keeps its last facing; a 2D
                // (x, y) direction maps to world (x, 0, y).
                if (MoveForward != Vector2.zero)
                {
                    Root.transform.forward = new Vector3(MoveForward.x, 0, MoveForward.y);
                }
            }
        }

        protected override void OnChangeDisplayColorSchema(DisplayColorSchema schema)
        {
            base.OnChangeDisplayColorSchema(schema);

            if (m_rendererArray != null)
            {
                foreach (var renderer in m_rendererArray)
                {
                    // renderer.material gives each renderer its own instance of its first
                    // material, so only that one is tinted and shared materials stay unchanged.
                    renderer.material.color = schema.Effect;
                }
            }
        }
    }
}
