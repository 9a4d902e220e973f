/*
 * Caches its TosatWindow when loaded and forwards text to it. ShowTosat can only be called after
 * OnLoad has run.
 */
using UnityEngine;
using UT_Core;
using UT_Windows;

namespace UT_Modules
{
	[Window (typeof(TosatWindow),true)]
	public class TosatModule : Module 
	{
		private TosatWindow m_targetWindow;

		public TosatModule() : base()
        {

        }

		protected override void OnLoad()
		{
			base.OnLoad ();
			m_targetWindow = (TosatWindow)m_window;
		}
			
        public void ShowTosat(string txt)
        {
			m_targetWindow.ShowTosat (txt);
        }
    }

}
