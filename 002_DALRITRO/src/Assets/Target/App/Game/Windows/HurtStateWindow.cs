/*
 * Shows a damage overlay at one of three intensity levels, each level being a fixed set of named
 * UI pieces looked up once at initialization. OnInitialize fills the three lists and then switches
 * every piece off, so the lists exist before any level is toggled. ShowLevel is the public entry:
 * it clears all levels, turns on the chosen one, tints each of its Images with the given color and
 * then shows the window.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Target.App.Game.Windows
{
    public class HurtStateWindow : UT_Core.Window
    {
        /// <summary>
        /// Level 1 has three pieces; levels 2 and 3 add a lower middle piece for four each.
        /// </summary>
        protected List<GameObject> mHurt_lv1 = new List<GameObject>();
        protected List<GameObject> mHurt_lv2 = new List<GameObject>();
        protected List<GameObject> mHurt_lv3 = new List<GameObject>();

        public HurtStateWindow()
        {
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();
            mHurt_lv1.Add(GetGameObject("Hurtstate_lv1_middle_up"));
            mHurt_lv1.Add(GetGameObject("Hurtstate_lv1_left"));
            mHurt_lv1.Add(GetGameObject("Hurtstate_lv1_right"));
            mHurt_lv2.Add(GetGameObject("Hurtstate_lv2_middle_up"));
            mHurt_lv2.Add(GetGameObject("Hurtstate_lv2_middle_down"));
            mHurt_lv2.Add(GetGameObject("Hurtstate_lv2_left"));
            mHurt_lv2.Add(GetGameObject("Hurtstate_lv2_right"));
            mHurt_lv3.Add(GetGameObject("Hurtstate_lv3_middle_up"));
            mHurt_lv3.Add(GetGameObject("Hurtstate_lv3_middle_down"));
            mHurt_lv3.Add(GetGameObject("Hurtstate_lv3_left"));
            mHurt_lv3.Add(GetGameObject("Hurtstate_lv3_right"));

            setAllLevelDisable();
        }

        protected void setAllLevelDisable()
        {
            setLevelActive(1, false);
            setLevelActive(2, false);
            setLevelActive(3, false);
        }
        /// <summary>
        /// Returns the level's own field list rather than a copy; any level other than 1, 2 or 3
        /// falls through to the fresh empty list, so callers loop zero times.
        /// </summary>
        protected List<GameObject> getLevelItems(int level) 
        {
            List<GameObject> lst = new List<GameObject>();
            switch(level)
            {
                case 1: lst = mHurt_lv1; break;
                case 2: lst = mHurt_lv2; break;
                case 3: lst = mHurt_lv3; break;
            }
            return lst;
        }
        protected void setLevelActive(int level, bool enable)
        {
            foreach (GameObject g in getLevelItems(level))
            {
                g.SetActive(enable);
            }
        }
        /// <summary>
        /// For example ShowLevel(0, c) hides every piece yet still shows the window, since the
        /// empty list skips both enabling and tinting.
        /// </summary>
        public void ShowLevel(int level, Color color)
        {
            setAllLevelDisable();
            setLevelActive(level, true);
            changeLevelColor(level, color);
            this.Show();
        }
        protected void changeLevelColor(int level, Color color)
        {
            foreach (GameObject g in getLevelItems(level))
            {
                Image image = g.GetComponent<Image>();
                image.color = color;
            }
        }

        protected override void OnShow()
        {
            base.OnShow();
        }

        protected override void OnHide()
        {
            base.OnHide();
        }

        protected override void OnFinalize()
        {
            base.OnFinalize();
        }
    }
}
