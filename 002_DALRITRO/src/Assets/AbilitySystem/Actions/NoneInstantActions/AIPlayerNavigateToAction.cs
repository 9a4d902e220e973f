/*
 * Drives an AI player along a tile path toward a target location by writing movement into its
 * input payload. Attach clears the old path, moves a blocked start or target onto a free
 * neighbouring tile, runs the map's path search into a queue, and sets a first move direction plus
 * an optional button click. Each Tick adds to the running time and, while running, steers toward
 * the head of the queue, dropping tiles as they are reached. The action stops itself when the path
 * runs out or a positive maximum duration is passed. Dettach releases the buttons it set. Attach
 * must be called before Tick does anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DALRITRO.Basic.Logging;
using DALRITRO.Basic.FixNum;
using Assets.Target.Common.Tools;
using Assets.Target.Common.Controllers;
using UT_Core;

namespace Assets.AbilitySystem.Actions.NoneInstantActions
{
    public class AIPlayerNavigateToAction
    {
        public FixVec2 mTargetLocation;
        public Fix mMaxDuration;
        public AIPlayer mAIPlayer;
        public InputButton mWithInput;
        private Fix mRunningTime;

        /// <summary>
        /// Waypoints from the path search, in travel order; the head is the tile being steered
        /// toward. It is cleared and refilled on every Attach.
        /// </summary>
        private Queue<FixVec2> mPath = new Queue<FixVec2>();

        public AIPlayerNavigateToAction(AIPlayer pAiPlayer, FixVec2 targetLocation, InputButton withInput, Fix maxDuration)
        {
            mAIPlayer = pAiPlayer;
            mTargetLocation = targetLocation;
            mWithInput = withInput;
            mMaxDuration = maxDuration;
        }

        /// <summary>
        /// Eight neighbour offsets. They are scanned in list order, so offsets with x of -1 are
        /// tried first and the first free one wins.
        /// </summary>
        static protected List<FixVec2> TileAround8 = new List<FixVec2>() {
            // Bottom
            new FixVec2(-1, -1),
            new FixVec2(-1, 0),
            new FixVec2(-1, 1),
            // Middle
            new FixVec2(0, -1),
            new FixVec2(0, 1),
            // Top
            new FixVec2(1, -1),
            new FixVec2(1, 0),
            new FixVec2(1, 1)
        };

        /// <summary>
        /// Returns the first unblocked neighbour in TileAround8 order, or null when all eight are
        /// blocked; pos itself is not tested. Example: pos (5,5) with (4,4) free returns (4,4).
        /// </summary>
        public FixVec2? getNoBlockTileAround(FixVec2 pos)
        {
            foreach (FixVec2 v2 in TileAround8)
            {
                FixVec2 norm = (v2 + pos);
                if (!Map.Instance.IsBlocked(norm))
                {
                    return norm;
                }
            }
            return null;
        }

        public bool IsRunning { get; protected set; }

        public Fix RunningTime
        {
            get { return mRunningTime; }
        }

        public void Tick(Fix delta)
        {
            // Time is added even when the action is not running.
            mRunningTime += delta;

            if (IsRunning)
            {
                onTick(delta);
            }
        }

        public void Attach()
        {
            IsRunning = true;
            onAttach();
        }

        public void Dettach()
        {
            IsRunning = false;
            onDettach();
        }

		protected void onAttach ()
		{
            mPath.Clear();

            FixVec2 playerLoc = mAIPlayer.GetRole().Position;

            // If the start tile is blocked and no neighbour is free, the search still starts from
            // the blocked position.
            if (Map.Instance.IsBlocked(playerLoc))
            {
                FixVec2? tmp = getNoBlockTileAround(playerLoc);
                if (tmp != null)
                {
                    playerLoc = tmp.Value;
                }
            }

            if (Map.Instance.IsBlocked(mTargetLocation))
            {
                FixVec2? tmp = getNoBlockTileAround(mTargetLocation);
                if (tmp != null)
                {
                    // The adjusted target replaces the stored one, so a later Attach searches
                    // toward the adjusted tile.
                    mTargetLocation = tmp.Value;
                }
            }

            SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "Astar search");
            Map.Instance.FindPathAsQueue(
                mPath, playerLoc, mTargetLocation);
            SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "Astar search");
            if (DebugToggles.ShowAIPlayerNavigatingPath && mPath.Count > 0)
            {
            }
			// With an empty path no input is written, and the next onTick stops the action.
			if (mPath.Count == 0)
			{
				return;
			}

			FixVec2 nextTile = mPath.First();
			// Unlike onTick, this direction is not normalized.
			FixVec2 toward = nextTile - (mAIPlayer.GetRole ().Position);

			mAIPlayer.InputPayload.MoveForward = toward;

			if (mWithInput != InputButton.None)
			{
				mAIPlayer.InputPayload.SetButtonState (mWithInput, InputButtonState.Clicked);
			}
		}

        protected void onDettach()
        {
            if (mAIPlayer != null)
            {
                if (mWithInput != InputButton.None)
                    mAIPlayer.InputPayload.SetButtonState(mWithInput, InputButtonState.None);

                // Move is released so the player stops once the action is detached.
                mAIPlayer.InputPayload.SetButtonState(InputButton.Move, InputButtonState.None);

                if (DebugToggles.ShowAIPlayerNavigatingPath && mPath != null)
                {
                }
            }
        }

		protected void onTick (Fix delta)
		{
			// A maximum duration of zero or less means no time limit. Example: max 3 with running
			// time 3.1 stops the action. Stopping here does not call onDettach, so input stays set
			// until Dettach.
			if (mMaxDuration > Fix.Zero && RunningTime > mMaxDuration)
			{
				IsRunning = false;
				return;
			}
			if (mPath.Count == 0)
			{
				IsRunning = false;
				return;
			}

			FixVec2 nextTile = mPath.First ();
			FixVec2 toward = nextTile - (mAIPlayer.GetRole ().Position);

            // A waypoint counts as reached within 0.7 units. After it is dequeued, this tick still
            // steers along the vector to that tile; the next tile is used from the following tick.
            if (toward.GetMagnitude() <= Fix.Ratio(7, 10))
			{
				mPath.Dequeue ();
				if (mPath.Count == 0)
				{
					IsRunning = false;
					return;
				}
			}

            // The direction is normalized, so its length does not depend on distance to the tile.
            mAIPlayer.InputPayload.SetButtonState(InputButton.Move, InputButtonState.Clicked);
			mAIPlayer.InputPayload.MoveForward = toward.Normalize ();
			mAIPlayer.InputPayload.FaceForward = toward.Normalize ();
		}
	}
}
