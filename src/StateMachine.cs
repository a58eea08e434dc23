/*
 * Runs one State at a time: EnterState queues the next state and deactivates the current one at
 * once, and the switch (Exit old, Enter new) happens at once with hardSet or on the next Update.
 */
using UnityEngine;

public class StateMachine
{
    private RogueAgents.States.State currentState;
    private float lastChangeTime;

    public RogueAgents.States.State newStateToEnter { get; private set; }
    public void EnterState(RogueAgents.States.State newState, bool hardSet = false)
    {
        newStateToEnter = newState;

        if (currentState!= null)
        {
            currentState.active = false;
        }
        if (hardSet)
        {
            StateSwitch();
        }
    }

    public void StateSwitch()
    {

        if (currentState != null)
        {
            currentState.Exit();
        }
        // A state must be queued first; otherwise the current state becomes null and setting
        // active throws.
        currentState = newStateToEnter;
        newStateToEnter = null;
        currentState.active = true;
        currentState.Enter();
    }

    public void Update()
    {
        if (newStateToEnter != null)
        {
            StateSwitch();
            // A frame that switches states runs no state Update.
            return;
        }
       
        if (currentState!= null && currentState.active)
        {
            currentState.Update();
        }
    }
}
