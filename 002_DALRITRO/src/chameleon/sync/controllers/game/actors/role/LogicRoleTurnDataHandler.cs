/*
 * Turns one LogicRole's recorded input for each sync turn into ability casts, operation statistics
 * and movement. When the turn data changes, it takes this role's payload from the previous and
 * current turns by session ID. It then walks the button flags from Skill2 downward: the highest
 * clicked button mapped to an ability casts it, other mapped buttons are stopped, and every button
 * whose state differs between turns is counted. The move flag and directions go last to
 * LogicRole.SetInput.
 */
using Assets.Target.App.Game.Battle.Actors.Component;
using Assets.Target.Common.Controllers;
using DALRITRO.Sync.Controllers;
using DALRITRO.Sync.Data;
using System.Collections.Generic;

namespace chameleon.sync.controllers.game.actors.role
{
    public class LogicRoleTurnDataHandler : AbsSyncTurnDataHandler
    {
        private LogicRole m_target;

        /// <summary>
        /// Only these three buttons drive abilities. Other flags reached by the walk are counted
        /// but never cast.
        /// </summary>
        private Dictionary<InputButton, AbilitySystemComponent.AbilityTiggerType> Button_to_AbilityTrigger_Mapping = new Dictionary<InputButton, AbilitySystemComponent.AbilityTiggerType>
        {
            { InputButton.Fire,      AbilitySystemComponent.AbilityTiggerType.Attack},
            { InputButton.Skill1,    AbilitySystemComponent.AbilityTiggerType.Sneak},
            { InputButton.Skill2,    AbilitySystemComponent.AbilityTiggerType.Trick}
        };


        public LogicRoleTurnDataHandler(LogicRole target)
        {
            m_target = target;

            // Registers every flag value reached by halving Skill2 while it is still at least 2,
            // so a flag equal to 1 is never reached. onInputPayloadChanged walks the same sequence
            // when recording increases.
            var mask = InputButton.Skill2;
            while( ((int) mask) >= 0x02)
            {
                m_target.Statistician.RegisterUserOperation((int)mask);
                mask = (InputButton)((int)mask >> 1);
            }
        }
        

        protected override void onTurnDataChanged()
        {
            // A role without a session has no ID to look its input up by, so the turn is ignored.
            if (m_target.Session == null)
            {
                return;
            }
            GSGameInputPayload prevInput = null;
            GSGameInputPayload currInput = null;

            if (PreviousTurnData != null)
            {
                InputData data = PreviousTurnData.Inputs.GetDataByID(m_target.Session.ID);
                if (data != null && data.Payload != null)
                {
                    // A payload of any other type casts to null and is treated like no input.
                    prevInput = data.Payload as GSGameInputPayload;
                }
            }


            if (TurnData != null)
            {
                InputData data = TurnData.Inputs.GetDataByID(m_target.Session.ID);
                if (data != null && data.Payload != null)
                {
                    currInput = data.Payload as GSGameInputPayload;
                }
            }

            if (prevInput == null)
            {
                // A missing previous input compares as None, so every button active in the current
                // input counts as a change.
                prevInput = GSGameInputPayload.None;
            }
            // With no current input the turn does nothing: no abilities are stopped and SetInput
            // is not called, so the role keeps its previous MoveActived.
            if (currInput == null)
            {
                currInput = GSGameInputPayload.None;
                return;
            }

            onInputPayloadChanged(prevInput, currInput);
        }

        /// <summary>
        /// Only the Clicked state counts as moving; None and every other state mean standing still.
        /// </summary>
        private bool isMoveButtonActivied(GSGameInputPayload payload)
        {
            if(payload == null)
            {
                return false;
            }
            switch(payload.GetButtonState(InputButton.Move))
            {
                case InputButtonState.None: { return false; }
                case InputButtonState.Clicked: { return true; }
                default: { return false; }
            }
        }

        private void onInputPayloadChanged(GSGameInputPayload oldPayload, GSGameInputPayload newPayload)
        {
            if(newPayload == null)
            {
                return;
            }
            bool moveIsActive = isMoveButtonActivied(newPayload);
            InputButton iter = newPayload.clickedButtons;
            
            bool once = false;
            // Flags are visited from high to low, so when several mapped buttons are clicked in
            // one turn, only the highest casts and the rest are stopped.
            for (InputButton mask = InputButton.Skill2; ((int) mask) >= 0x02; mask = (InputButton)((int)mask >> 1))
            {
                if(Button_to_AbilityTrigger_Mapping.TryGetValue(mask, out var trigger))
                {
                    // 按键按下
                    if (once == false && iter.HasFlag(mask))
                    {
                        m_target.AbilitySystem.CastAbilityByTigger(trigger);
                        once = true;
                    }
                    // 按键弹起
                    else
                    {
                        // Runs every turn for each mapped button that did not cast, whether or not
                        // its ability is active.
                        m_target.AbilitySystem.StopAbilityByTigger(trigger);
                    }
                }

                // Counts state changes in either direction, for every flag visited, mapped or not.
                if(oldPayload.GetButtonState(mask) != newPayload.GetButtonState(mask))
                {
                    m_target.Statistician.RecordUserOperationIncrease((int)mask);
                }
            }

            // Called on every turn that has input, with both directions taken straight from the
            // payload.
            m_target.SetInput(moveIsActive, newPayload.MoveForward, newPayload.FaceForward);
        }
    }
}
