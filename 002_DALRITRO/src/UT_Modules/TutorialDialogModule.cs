/*
 * Acts as a thin front for a tutorial dialog window: OnLoad caches the window, and the setters
 * forward visibility and text to it. None of the setters may be called before loading.
 */
using UnityEngine;
using UT_Core;
using UT_Windows;
using Assets.Target.Common.Tools;
using DALRITRO.Sync.Controllers;

namespace UT_Modules
{
	[Window (typeof(TutorialDialogWindow), true)]
    public class TutorialDialogModule : Module
    {
        public TutorialDialogModule() : base()
        {

        }

		protected override void OnLoad()
		{
			base.OnLoad ();

			m_TutorialDialogWindow = (TutorialDialogWindow)m_window;

		}

		public void SetVisible(bool visible)
		{
			if(visible)
			{
				m_TutorialDialogWindow.Show();
			}
			else
			{
				m_TutorialDialogWindow.Hide();
			}
		}

		public void SetDialog(string dialog)
		{
			m_TutorialDialogWindow.SetDialog(dialog);
		}

		public void SetDialog(bool visible,string dialog)
		{
			// Visibility is applied before the text, so hiding the dialog still updates its text.
			SetVisible(visible);
			SetDialog(dialog);
		}

		private TutorialDialogWindow m_TutorialDialogWindow;
    }
    
}
