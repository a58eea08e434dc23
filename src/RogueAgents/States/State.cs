/*
 * Abstract state with Enter, Exit and Update hooks, plus an active flag that StateMachine sets.
 */
using UnityEngine;


    namespace RogueAgents.States
    {
    public abstract class State
    {
        public bool active;


        public abstract void Enter();
        public abstract void Exit();
        public abstract void Update();
    }
    }
