/*
 * Runs one bot player through a behaviac behavior tree: Load loads the tree and sets it current,
 * Update ticks it while it reports running, and the tree calls the query and action methods here.
 * Those methods find the bot's LogicRole lazily, by matching its session in the sync object
 * manager, and hand map, faction and navigation work to the AIPlayerController singleton. Facing
 * choices are written into the input payload. Location actions start a navigation and report
 * running until the controller says it has stopped. Many methods record their name through LogJob,
 * which sets the role's debug state and logs it.
 */
using System;
using UnityEngine;
using behaviac;
using Assets.Target.App.Game.Modules;
using Assets.Target.Common.Controllers;
using Assets.Target.Common.Tools;
using DALRITRO.Basic.Logging;
using DALRITRO.Basic.FixNum;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using chameleon.sync.controllers.game.actors.role;
using com.chameleon.moba.entitys;

public class AIPlayer : Agent
{
    private int RandomFaceJump;
    /// <summary>
    /// Starts at 3 but is set to 10 the first time GetRole finds the role, and the search and paint
    /// ranges are derived from it then.
    /// </summary>
    public int AttackRange = 3;
    private float LocateToMaxDuration = 1f;
    private int MinPaintStep = 1;
    private float SearchEnemyChance = 1f;
    private int SearchEnemyRange = 5;

    private SyncLogic mSyncLogic;
    private PlayerSession mUserSession;
    private LogicRole mRole;
    protected string mBehaviorTreeName;
    protected EBTStatus mBTStatus = EBTStatus.BT_RUNNING;
    
    protected bool mEnabled = true;
    /// <summary>
    /// Static and shared by every AIPlayer, so each new instance takes the next integer as its
    /// behaviac context id.
    /// </summary>
    protected static int ContextIDGenerator = 0;
    /// <summary>
    /// One payload per bot, exposed through InputPayload; FaceTo writes its MoveForward.
    /// </summary>
    private GSGameInputPayload mInputPayload = new GSGameInputPayload();

    public AIPlayer(SyncLogic syncLogic, PlayerSession user, string btname, bool enabelSneak = true)
    {
        mSyncLogic = syncLogic;
        mUserSession = user;
        mBehaviorTreeName = btname;
        m_contextId = ContextIDGenerator++;
        this.EnabledSneak = enabelSneak;

    }

    #region accessor

    public void _set_LocateToMaxDuration(float value)
    {
        LocateToMaxDuration = value;
    }

    public float _get_LocateToMaxDuration()
    {
        return LocateToMaxDuration;
    }

    public void _set_MinPaintStep(int value)
    {
        MinPaintStep = value;
    }

    public int _get_MinPaintStep()
    {
        return MinPaintStep;
    }

    public void _set_RandomFaceJump(int value)
    {
        RandomFaceJump = value;
    }

    public int _get_RandomFaceJump()
    {
        return RandomFaceJump;
    }

    public void _set_SearchEnemyChance(float value)
    {
        SearchEnemyChance = value;
    }

    public float _get_SearchEnemyChance()
    {
        return SearchEnemyChance;
    }

    public void _set_SearchEnemyRange(int value)
    {
        SearchEnemyRange = value;
    }

    public int _get_SearchEnemyRange()
    {
        return SearchEnemyRange;
    }

    #endregion

    #region property

    public GSGameInputPayload InputPayload
    {
	    get { return mInputPayload;}
    }
    
    public bool Enabled
    {
        get { return mEnabled; }
        // Turning the bot off also halts any navigation in progress, so the role does not keep
        // walking on a path it no longer drives. Turning it on starts nothing.
        set
        {
            mEnabled = value;
            if (!mEnabled && UT_Core.Singleton<AIPlayerController>.singleton.IsRoleNavigating(GetRole()))
            {
                UT_Core.Singleton<AIPlayerController>.singleton.StopRoleNavigation(GetRole(), false);
            }
        }
    }

    public bool EnabledSneak { get; private set; }

    public string JobName { get; protected set; }
    #endregion

    #region action method

    public bool Load()
    {
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "Load");           

        // The tree is made current only if it loaded, so a failed load leaves no active tree for
        // btexec.
        var succ = btload(mBehaviorTreeName);

        if (succ)
        {
            btsetcurrent(mBehaviorTreeName);

            SetName(mUserSession.DisplayName);
        }

        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "Load");
        Log("Loaded = {0}", succ);
        return succ;
    }

    public float CheckBulletPercent()
    {
        // Current mana divided by maximum mana, so 30 of 120 gives 0.25.
        float value = (float)(GetRole().AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.Mana].Value / GetRole().AbilitySystem.Properties[DALRITRO.AbilitySystem.Properties.PropertyKey.MaxMana].Value);
        LogJob(string.Format("CheckBulletPercent:{0}", value));
        return value;
    }

    /// <summary>
    /// Picks the nearest matching role because the sorter orders by distance and index 0 is taken.
    /// Only the enemy, ally and NotBlocked cases write MoveForward. The empty NotMyAreaNearby
    /// case only feeds the log line.
    /// </summary>
    public void FaceTo(FaceToType faceToType, int range)
    {
        var dir = FixVec2.Zero;
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "FaceTo");
        switch (faceToType)
        {
            case FaceToType.EnemyNearby:
                // Searches from distance zero out to range, keeping living roles of another
                // faction.
                var targetEnemys = UT_Core.Singleton<AIPlayerController>.singleton.FindRolesInRange(GetRole(), Fix.Zero, Fix.Ratio(range, 1),
                    GetTargetMatcher(GetRole(), TargetType.EnemyNearBy), GetTargetSorter(GetRole(), TargetType.EnemyNearBy));
                if (targetEnemys.Count > 0)
                {
                    var targetEnemy = targetEnemys[0];
                    dir = (targetEnemy.Position - GetRole().Position);
                    mInputPayload.MoveForward = dir;
                }
                break;
            case FaceToType.AllyNearby:
                var targetAllys = UT_Core.Singleton<AIPlayerController>.singleton.FindRolesInRange(GetRole(), Fix.Zero, Fix.Ratio(range, 1),
                    GetTargetMatcher(GetRole(), TargetType.AllyNearBy), GetTargetSorter(GetRole(), TargetType.AllyNearBy));
                if (targetAllys.Count > 0)
                {
                    var targetAlly = targetAllys[0];
                    dir = (targetAlly.Position - GetRole().Position);
                    mInputPayload.MoveForward = dir;
                }
                break;
            case FaceToType.NotBlocked:
                // Unlike the two searches above, this case always overwrites MoveForward with
                // whatever direction the controller returns.
                var v2 = UT_Core.Singleton<AIPlayerController>.singleton.CalcRoleToNoneBlockDirection(GetRole(), range);
                dir = v2;
                mInputPayload.MoveForward = dir;
                break;
            case FaceToType.NotMyAreaNearby:


                break;
        }
        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "FaceTo");
        LogJob(string.Format("FaceTo[{0}] = [{1},{2}]", faceToType.ToString(), dir.x, dir.y));

    }

    public bool IsCurMapTileBlocked()
    {
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "IsCurMapTileBlocked");
        var value = UT_Core.Singleton<AIPlayerController>.singleton.IsRoleMapTileBlockOnGround(GetRole());
        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "IsCurMapTileBlocked");
        LogJob(string.Format("IsCurMapTileBlocked = {0}", value));
        return value;
    }

    public bool IsCurPaintTileMySide()
    {
        // A faction factor above zero at the role's own position counts as our side; zero or
        // negative counts as not ours.
        var value = UT_Core.Singleton<AIPlayerController>.singleton.GetFactionFactor(GetRole(), GetRole().Position) > 0;
        LogJob(string.Format("IsCurPaintTileMySide = {0}", value));
        return value;
    }

    public bool IsDead()
    {
        var value = GetRole().AbilitySystem.IsOwnerDead;
        LogJob(string.Format("IsDead = {0}", value));
        return value;
    }

    public bool IsEnemyAround(int distance)
    {

        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "IsEnemyAround");
        bool isEnemyAround = false;
        // Uses the same enemy matcher as FaceTo, so dead roles and roles of our own faction are
        // not counted.
        var targetRoles = UT_Core.Singleton<AIPlayerController>.singleton.FindRolesInRange(GetRole(), Fix.Zero, Fix.Ratio(distance, 1),
                    GetTargetMatcher(GetRole(), TargetType.EnemyNearBy), GetTargetSorter(GetRole(), TargetType.EnemyNearBy));
        if (targetRoles.Count > 0)
        {
            isEnemyAround = true;
        }

        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "IsEnemyAround");
        LogJob(string.Format("IsEnemyAround = {0}", isEnemyAround));
        return isEnemyAround;

    }

    public bool IsForwardBlocked()
    {
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "IsForwardBlocked");
        var value = UT_Core.Singleton<AIPlayerController>.singleton.IsForwardBlocked(GetRole());
        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "IsForwardBlocked");
        LogJob(string.Format("IsForwardBlocked = {0}", value));
        return value;

    }

    public bool IsMoving()
    {
	    var value = GetRole().MoveActived;
        LogJob(string.Format("IsMoving = {0}", value));
        return value;
    }

    public bool IsStandOnMyFaction()
    {
        var value = UT_Core.Singleton<AIPlayerController>.singleton.GetFactionFactor(GetRole(), GetRole().Position) > 0;
        LogJob(string.Format("IsStandOnMyFaction = {0}", value));
        return value;
    }

    public bool IsStoped()
    {
        // Reports stopped whenever the controller holds no navigation for this role, whether or
        // not one was ever started.
        var value = !UT_Core.Singleton<AIPlayerController>.singleton.IsRoleNavigating(GetRole());
        LogJob(string.Format("IsStoped = {0}", value));
        return value;
    }

    public EBTStatus LocateToFactionTileWithAction(int rangeMin, int rangeMax, PlayerAction action, TargetFaction targetfaction)
    {
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "LocateToFactionTileWithAction");
        
        // Runs only when no navigation is active. On a hit it starts a trip to the tile that also
        // drives the skill button mapped from action, capped at LocateToMaxDuration seconds. It
        // returns false when no tile in the ring passes the faction filter.
        Func<bool> logcateFuction = () =>
        {
            var paintTile = UT_Core.Singleton<AIPlayerController>.singleton.GetFactionTileInRange(GetRole(), rangeMin, rangeMax, GetFactionFilter(GetRole(), targetfaction));

            if (paintTile != null)
            {
                UT_Core.Singleton<AIPlayerController>.singleton.NavigateRoleToWithAction(this, GetRole(), paintTile.Value, GetSkillButton(action), LocateToMaxDuration);
                return true;
            }
            return false;
        };

        var ret = CheckOrRunLocationFunc("LocateToFactionTileWithAction", logcateFuction);
        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "LocateToFactionTileWithAction");
        return ret;

    }

    public EBTStatus LocateToTargetTileWithAction(int rangeMin, int rangeMax, PlayerAction action, TargetType targetType)
    {
        SmartProfiler.Instance.BeginSample(SmartProfiler.Category.AIPlayer, "LocateToTargetTileWithAction");
        
        Func<bool> locateFuction = () =>
        {
            // Here rangeMin is the inner radius of the search, so targets closer than rangeMin are
            // skipped, unlike the zero-based searches in FaceTo and IsEnemyAround.
            var targetRoles = UT_Core.Singleton<AIPlayerController>.singleton.FindRolesInRange(GetRole(),
                Fix.Ratio(rangeMin, 1), Fix.Ratio(rangeMax, 1),
                GetTargetMatcher(GetRole(), targetType), GetTargetSorter(GetRole(), targetType));

            if (targetRoles.Count > 0)
            {
                // The nearest match goes first, and its fixed-point position is converted to a
                // plain vector for the navigation call.
                UT_Core.Singleton<AIPlayerController>.singleton.NavigateRoleToWithAction(this, GetRole(), targetRoles[0].Position.ToNoneFix(), GetSkillButton(action), LocateToMaxDuration);
                return true;
            }
            return false;
        };

        var ret = CheckOrRunLocationFunc("LocateToTargetTileWithAction", locateFuction);
        SmartProfiler.Instance.EndSample(SmartProfiler.Category.AIPlayer, "LocateToTargetTileWithAction");
        return ret;
    }

    public float Random()
    {
        // Uniform value from 0 to 1, meant for chance checks in the tree such as against
        // SearchEnemyChance.
        float value = UnityEngine.Random.Range(0.0f, 1.0f);
        LogJob(string.Format("Random:{0}", value));
        return value;
    }

    public int RandomRangeInt(int min, int max)
    {
        return 0;
    }

    public void Reset()
    {
        LogJob("Reset");
        UT_Core.Singleton<AIPlayerController>.singleton.ResetRole(GetRole());
    }


    #endregion

    #region agent
    public void Update(float delta)
    {
        // Only a running tree is ticked. Once btexec returns success, failure or invalid, later
        // calls to this method do nothing.
        switch (mBTStatus)
        {
            case EBTStatus.BT_RUNNING:
                mBTStatus = btexec();
                break;
            case EBTStatus.BT_FAILURE:
                break;
            case EBTStatus.BT_INVALID:
                break;
            case EBTStatus.BT_SUCCESS:
                break;

        }
    }

    public void Destory()
    {
        LogJob("Destory");
        // Dropping the cached role makes the next GetRole search the object manager again and
        // derive the ranges again.
        mRole = null;
    }
    #endregion

    public LogicRole GetRole()
    {
	    if (mRole == null)
	    {
		    // Matches by session reference, so the bot drives the single role its PlayerSession
		    // owns. When none exists yet, mRole stays null and the search repeats on the next
		    // call.
		    mRole = mSyncLogic.LogicObjMgr.Find<LogicRole>(delegate(LogicRole targetRole) 
		    { 
			    return targetRole.Session == this.mUserSession; 
		    });

            if (mRole != null)
            {
                AttackRange = 10;
                // AttackRange 10 gives a search range of 12, because the float product 10 × 1.2
                // rounds to 12 before the ceiling, and a paint step of 6. The Max keeps the step
                // at least 1 for tiny ranges.
                SearchEnemyRange = Mathf.CeilToInt(AttackRange * 1.2f);
                MinPaintStep = Mathf.CeilToInt(SearchEnemyRange * 0.5f);
                MinPaintStep = Mathf.Max(1, MinPaintStep);
            }
	    }
	    return mRole;
    }
    
    protected void LogJob(string jobName)
    {
        // JobName keeps the most recent query or action, so it shows what the bot did last.
        JobName = jobName;
        UT_Core.Singleton<AIPlayerController>.singleton.SetRoleDebugState(GetRole(), JobName);
        Log(jobName);
    }

    protected void Log(string format, params object[] para)
    {
        // Checked first, so a disabled log skips formatting and the GetRole lookups in the
        // arguments.
        if (!DebugToggles.AILogEnabled) return;
        UT_Utility.TDebug.Log(@"<color=#00FFFF>AI:[{0}({1})]({2},{3}):{4}</color>"
            , mUserSession.DisplayName
            , mUserSession.ID
            , GetRole().Position.x
            , GetRole().Position.y
            , string.Format(format, para));
    }

    #region helper method

    protected FactionFilter GetFactionFilter(LogicRole role, TargetFaction targetFaction)
    {
        var filter = new FactionFilter((value) =>
        {

            // The tile value is read as a signed byte and compared with the faction enum. Empty,
            // own and other faction are exclusive branches, and each is accepted only if its flag
            // is set, so MySide together with Empty accepts both kinds of tile.
            Faction targetFactionValue = (Faction)(sbyte)value;
            if (targetFactionValue == Faction.Empty)
            {
                if (targetFaction.HasFlag(TargetFaction.Empty))
                {
                    return true;
                }
            }
            else if (targetFactionValue == (Faction)role.Session.Faction)
            {
                if (targetFaction.HasFlag(TargetFaction.MySide))
                {
                    return true;
                }
            }
            else
            {
                if (targetFaction.HasFlag(TargetFaction.OtherSide))
                {
                    return true;
                }
            }
            
            return false;
        });
        return filter;
    }

    protected AIPlayerController.RoleMatcher GetTargetMatcher(LogicRole role, TargetType targetType)
    {
        var matcher = new AIPlayerController.RoleMatcher((target) =>
        {
            // Dead roles never match, whatever the target type.
            if (target.AbilitySystem.IsOwnerDead) return false;

            switch (targetType)
            {
                case TargetType.AllyNearBy:
                    // Excludes the bot itself, which would otherwise pass the same-faction test.
                    // The enemy branch needs no such check, since the bot's faction equals its
                    // own.
                    if (role == target) return false;
                    return role.Session.Faction == target.Session.Faction;
                case TargetType.EnemyNearBy:
                    return role.Session.Faction != target.Session.Faction;
                default:
                    return false;
            }
        });

        return matcher;
    }

    protected AIPlayerController.RoleSorter GetTargetSorter(LogicRole role, TargetType targetType)
    {
        var sorter = new AIPlayerController.RoleSorter((value) =>
        {
            // The sort key is the plain distance from the bot, so the closest role gets the
            // smallest key.
            return (float)((role.Position - value.Position).GetMagnitude());
        });

        return sorter;
    }

    public InputButton GetSkillButton(PlayerAction action)
    {
        switch(action)
        {
            case PlayerAction.Fire:
                return InputButton.Fire;
            case PlayerAction.Sneak:
                // When sneaking is disabled for this bot, the sneak action gives no button, so a
                // navigation with it presses nothing.
                if(EnabledSneak)
                    return InputButton.Skill1;
                return InputButton.None;
            case PlayerAction.Skill:
                return InputButton.Skill2;
            default:
                return InputButton.None;
        }
    }

    protected EBTStatus CheckOrRunLocationFunc(string name, Func<bool> logcateFuction)
    {
        // Splits a location action across ticks. The first call runs the locate function. Later
        // calls return running while the role navigates, then stop the navigation and return
        // success once the controller reports it has stopped.
        if (UT_Core.Singleton<AIPlayerController>.singleton.IsRoleNavigating(GetRole()))
        {
            if (UT_Core.Singleton<AIPlayerController>.singleton.IsRoleNavigatingStoped(GetRole()))
            {
                Log("LocateToFactionTileWithAction[{0}].stop", name);
                UT_Core.Singleton<AIPlayerController>.singleton.StopRoleNavigation(GetRole(), true);
                return EBTStatus.BT_SUCCESS;
            }

            return EBTStatus.BT_RUNNING;
        }
        
        Log("LocateToFactionTileWithAction[{0}].begin", name);

        // Success here means the function started a navigation, so the action keeps running.
        // Finding no target ends the action at once with success rather than failure.
        if(logcateFuction())
        {
            return EBTStatus.BT_RUNNING;
        }
        return EBTStatus.BT_SUCCESS;
    }

    #endregion
}
