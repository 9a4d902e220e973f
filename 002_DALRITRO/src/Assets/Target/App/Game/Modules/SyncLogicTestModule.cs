/*
 * Runs a standalone sync-logic battle for testing and feeds it keyboard and mouse input each
 * frame. OnLoad loads the BattleRoom created with the module. OnUpdate first writes keys and axes
 * into the shared GSGameJoystickInputPayload singleton and then ticks the room. OnUnload unloads
 * the room, which also backs the IsInBattle and SyncLogic properties.
 */
using System;
using DALRITRO.Sync.Controllers;
using UnityEngine;

using UT_Core;

using UT_Windows;
using chameleon.sync.controllers.game;
using Assets.Target.Common.Controllers.Joystick;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Tools;

namespace Assets.Target.App.Game.Modules
{
    [Window(typeof(Window), false)]
    public class SyncLogicTestModule : Module
    {
        protected override void OnLoad()
        {
            base.OnLoad();
			mBattleRoom.Load();
        }

        protected override void OnUpdate(float deltaTime)
        {
            base.OnUpdate(deltaTime);

			// Input is written before Tick so that the room's tick reads this frame's keys rather
			// than last frame's.
			simulatorInputByKeyboard();

            mBattleRoom.Tick(deltaTime);
        }


        public bool IsInBattle {
            get{
                return mBattleRoom.IsInBattle;
            }
        }

        public SyncLogic SyncLogic {
            get{
                return mBattleRoom.SyncLogic;
            }
        }

		/// <summary>
		/// Each button is set to Clicked while its key is held and back to None otherwise, so the
		/// payload mirrors held state every frame. The axes drive Move and facing, J drives Fire, K
		/// drives Skill1 and L drives Skill2.
		/// </summary>
		private void simulatorInputByKeyboard(){
			Vector2 dir = Vector2.zero;
			dir.x = Input.GetAxis ("Horizontal");
			dir.y = Input.GetAxis ("Vertical");
			// Normalize turns the absence of axis input into the zero vector, which selects the
			// None branch below. Diagonal input such as (1,1) becomes about (0.71,0.71), so
			// diagonal movement is no faster.
			dir.Normalize ();

			if(dir!=Vector2.zero){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.Clicked);
				GSGameJoystickInputPayload.Instance.SetMoveForward(dir);
				GSGameJoystickInputPayload.Instance.SetFaceForward(dir);
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.None);
			}

			if(Input.GetKey(KeyCode.J)){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire,InputButtonState.Clicked);
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire,InputButtonState.None);
			}

			if(Input.GetKey(KeyCode.K)){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1,InputButtonState.Clicked);
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill1,InputButtonState.None);
			}

			if(Input.GetKey(KeyCode.L)){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2,InputButtonState.Clicked);
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Skill2,InputButtonState.None);
			}

			//use for testing - begin
			if(DebugToggles.TestAstarInSyncLogicTest && Input.GetMouseButton(0)){
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				// Intersects the mouse ray with the ground plane y = 0. For origin (0,10,0) and
				// direction (0,-0.5,0.866) the factor is 10 / -0.5 = -20, which gives origin + 20
				// * direction = (0,0,17.32).
				Vector3 destPos =  ray.origin - ray.direction * ( Vector3.Dot(Vector3.up, ray.origin) / Vector3.Dot(Vector3.up, ray.direction)); 

				// Reloads the local player's robot behaviour and sends it to the clicked ground
				// point, using the x and z of the hit as the 2D target.
				AIPlayer robot = mBattleRoom.mRobotControllerModule.GetRobotByID(mBattleRoom.mMyRobot.Session.ID);
				robot.btunload ("NewNoneStopRunning");
				AIPlayerController.singleton.NavigateRoleToWithAction (robot, mBattleRoom.mMyRobot, new Vector2(destPos.x, destPos.z), InputButton.None, -1);
			}
			//use for testing - end
		}

		/// <summary>
		/// Twin-stick variant: the axes only move the player. Holding the left mouse button fires
		/// and faces from the screen centre toward the cursor; on a 1920x1080 screen, a cursor at
		/// (1160,540) gives (200,0), which normalizes to (1,0).
		/// </summary>
		private void dualJoystikes(){
			Vector2 dir = Vector2.zero;
			dir.x = Input.GetAxis ("Horizontal");
			dir.y = Input.GetAxis ("Vertical");
			dir.Normalize ();

			if(dir!=Vector2.zero){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.Clicked);
				GSGameJoystickInputPayload.Instance.SetMoveForward(dir);
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Move,InputButtonState.None);
			}

			if(Input.GetMouseButton(0)){
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire,InputButtonState.Clicked);
				Vector2 start = new Vector2(Screen.width / 2, Screen.height / 2);
				Vector2 current = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
				Vector2 result = current - start;  
				result.Normalize();  
				// A cursor exactly at the centre normalizes to zero, so the previous facing is
				// kept.
				if(result!=Vector2.zero){
					GSGameJoystickInputPayload.Instance.SetFaceForward(result);
				}
			}else{
				GSGameJoystickInputPayload.Instance.SetButtonState(InputButton.Fire,InputButtonState.None);
			}
		}

        protected override void OnUnload()
        {
            base.OnUnload();
            mBattleRoom.Unload();
        }
			
        /// <summary>
        /// The room name is "test.standalone" followed by the creation time formatted as
        /// yyyyMMdd_HH_mm_ss, so each module instance gets a name that differs down to the second.
        /// </summary>
        private BattleRoom mBattleRoom = new BattleRoom("test.standalone" + System.DateTime.Now.ToString("yyyyMMdd_HH_mm_ss"));

    }
}
