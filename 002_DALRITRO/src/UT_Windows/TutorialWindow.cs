/*
 * Plain window type that adds nothing beyond the Window base class.
 */
using UnityEngine;
using UT_Core;

namespace UT_Windows {
    public class TutorialWindow : Window{

        public TutorialWindow() {

        }
    }
}
