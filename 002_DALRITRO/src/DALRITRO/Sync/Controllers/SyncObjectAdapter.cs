/*
 * Connects logic objects to render objects: a one-way binder maps each logic type to a render
 * type. Two ID sets collect logic objects added or removed during a tick for the render side to
 * act on. Reset clears both the sets and the bindings, and it runs when a battle ends.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Assets.Target.Common.Tools;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using DALRITRO.Basic.FixNum;
using DALRITRO.Basic.Collections;

namespace DALRITRO.Sync.Controllers
{
    public class SyncObjectAdapter : SyncLogicContextHolder
    {
        /// <summary>
        /// Filled by SyncLogicContext.TickLogicRenderBindings; being sets, an ID queued twice
        /// appears once.
        /// </summary>
        HashSet<int> mLogicIDToRemove;
        HashSet<int> mLogicIDToAdd;

        Binder<Type, Type> mLogic2RenderObjectBinder = new Binder<Type, Type>(Binder<Type, Type>.Mode.OneWay);


        internal SyncObjectAdapter( SyncLogicContext context) 
            : base( context)
        {
            mLogicIDToAdd = new HashSet<int>();
            mLogicIDToRemove = new HashSet<int>();
        }


        public HashSet<int> LogicIDToRemove{ get{ return mLogicIDToRemove; } }
        public HashSet<int> LogicIDToAdd { get { return mLogicIDToAdd; } }

        public int LogicObject2RenderObjectBindingCount { get { return mLogic2RenderObjectBinder.Count; } }

        public void BindLogicObject2RenderObject<L, R>()
            where L : LogicObject
            where R : RenderObject
        {
            // The number of bindings feeds the check in SyncLogicContext.Prepared.
            mLogic2RenderObjectBinder.Bind(typeof(L), typeof(R));
        }

        public void Reset()
        {
            mLogicIDToAdd.Clear();
            mLogicIDToRemove.Clear();
            mLogic2RenderObjectBinder.ClearBindings();
        }


        /// <summary>
        /// Looks up the render type bound to the object's runtime type. With no binding it returns
        /// null and adds nothing; otherwise it gets an instance from the data cache, registers it
        /// with the render manager and returns it.
        /// </summary>
        public RenderObject CreateRenderObjectByLogicObject( LogicObject logicObj)
        {
            var logicType = logicObj.GetType();
            var renderType = mLogic2RenderObjectBinder.GetTargetBySource(logicType);
            if ( null != renderType)
            {
                RenderObject renderObj = Context.DataCache.CreateOrReuse(renderType) as RenderObject;
                Context.RenderObjectMgr.AddObject(renderObj);
                return renderObj;
            }

            return null;
        }
    }
}
