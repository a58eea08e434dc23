/*
 * Runs the new-user tutorial as a linear state machine in which each GameState value maps by
 * position to one TutorialState in allStates. SetState hides every panel, shows the panel
 * registered for the new state, then enters the matching state object. The states enable or
 * disable control rig elements and, in Update, poll input, the player's ability type or the
 * trigger-derived playerAtEnd flag. When a step is complete they call NextState, which advances to
 * the following enum value. Start builds the states and the panel lookup, so it must run before
 * SetState or NextState is used. GotIt closes the current panel and, once the flow reaches
 * Tutorial_Done, records completion and leaves for the connection scene.
 */
using System;
using System.Collections.Generic;
using RogueAgents.States;
using RogueAgents.Tutorial;
using SensorToolkit;
using UnityEngine;

public class NewUserSceneControl : Singleton<NewUserSceneControl>
{
    /// <summary>
    /// Order matters: SetState uses the numeric value of a GameState as the index into allStates,
    /// and NextState moves to the next value, so adding or reordering members needs the same change
    /// in Start's list.
    /// </summary>
    public enum GameState
    {
        Selection_Language,
        Selection_Graphics,
        Tutotial_Start,
        Tutorial_Aim,
        Tutorial_Toggle,
        Tutorial_ExitAim,
        Tutorial_GotoCover,
        Tutorial_CoverAim,
        Tutorial_Fire,
        Tutorial_Reload,
        Tutorial_SwitchWeapon,
        Tutorial_CoverExitAim,
        Tutorial_Cover_Vault,
        Tutorial_FreeLook,
        Tutorial_Move,
        Tutorial_Climb,
        Tutorial_Done,
    }

    /// <summary>
    /// Ties a tutorial step to the UI panel shown when that step is entered, with an optional
    /// motion used to animate it open.
    /// </summary>
    [Serializable]
    public class ScenePanel
    {
        public GameState gameState;
        public GameObject panel;
        public EMOpenCloseMotion motion;
    }

    public PlayerController playerController
    {
        get
        {
            // Looked up once and then cached. The lookup goes through MatchInitializer's
            // networkPlayer, so this must not be read before that player exists; the states that
            // read it come after Tutotial_Start, which spawns the player.
            if (_playerController == null)
                _playerController = MatchInitializer.GetInstance().networkPlayer.GetComponent<PlayerController>();
            
            return _playerController;
        }
    }
    
    public GameState currentState;
    public Transform spawnPosition;
    public GameObject gameplayerGo;
    public GameObject characterGO;
    public List<ScenePanel> allPanels;
    public GameObject gotItGO;
    
    public ScenePanel currentPanel;
    [Header("HUD")]
    [Space(5)]
    public bl_HudInfo bl_HudInfo;
    public TriggerSensor triggerSensor;
    /// <summary>
    /// Set by TriggerSensorUpdate and read by Tutorial_Climb to finish the course.
    /// </summary>
    public bool playerAtEnd;
    public NetworkPlayer networkPlayer;
    private PlayerController _playerController;

    private List<TutorialState> allStates;
    private StateMachine stateMachine;
    private Dictionary<GameState, ScenePanel> _allScenePanels;

    protected override void SingletonAwake()
    {
    }

    // Start is called before the first frame update
    public void Start()
    {
        // Marks the game manager as testing for the whole tutorial; GotIt clears it again on the
        // way out.
        Singleton<RougeGameManager>.GetInstance().isTesting = true;
        allStates = new List<TutorialState>();
        _allScenePanels = new Dictionary<GameState, ScenePanel>();
        
        stateMachine = new StateMachine();
        // Entries are indexed by GameState value, so this order mirrors the enum one to one, with
        // 17 entries for 17 values. Tutorial_Aim and Tutorial_Aim_Exit each appear twice, as
        // separate instances for the aim-from-cover steps.
        allStates.Add(new Selection_Language_State(this));
        allStates.Add(new Selection_Graphics_State(this));
        allStates.Add(new Tutotial_Start(this));
        
        allStates.Add(new Tutorial_Aim(this));
        allStates.Add(new Tutorial_Aim_Toggle(this));
        allStates.Add(new Tutorial_Aim_Exit(this));
        allStates.Add(new Tutorial_Cover(this));
        // override aim
        allStates.Add(new Tutorial_Aim(this));
        allStates.Add(new Tutorial_Fire(this));
        allStates.Add(new Tutorial_Reload(this));
        allStates.Add(new Tutorial_SwitchWeapon(this));
        allStates.Add(new Tutorial_Aim_Exit(this));
        allStates.Add(new Tutorial_CoverVault(this));
        allStates.Add(new Tutorial_FreeLook(this));
        allStates.Add(new Tutorial_Move(this));
        allStates.Add(new Tutorial_Climb(this));
        // A plain TutorialState does nothing, so the Tutorial_Done step only waits for GotIt.
        allStates.Add(new TutorialState(this));
        
        for (var i = 0; i < allPanels.Count; i++)
        {
            // Dictionary.Add throws on a repeated key, so each panel needs a distinct gameState;
            // states without any panel are allowed.
            _allScenePanels.Add(allPanels[i].gameState, allPanels[i]);
        }

        // The flow starts at graphics selection, not at the first enum value.
        SetState(GameState.Selection_Graphics);
    }

    public void SpawnPlayer()
    {
        // Photon's offline mode lets the player spawn without a server connection; GotIt turns it
        // back off when leaving.
        PhotonNetwork.offlineMode = true;
        networkPlayer = MatchInitializer.GetInstance().SpawnPlayer();
    }
    
    public void NextState()
    {
        // Tutorial_Done is the last enum value, so this guard keeps the index within allStates.
        if(currentState != GameState.Tutorial_Done)
            SetState(currentState+1);
    }
    
    public void SetState(GameState newState)
    {
        // Every panel is hidden first, so at most one is visible after the switch.
        for (var i = 0; i < allPanels.Count; i++)
        {
            allPanels[i].panel.SetActive(false);
        }
        
        if (_allScenePanels.ContainsKey(newState))
        {
            _allScenePanels[newState].panel.SetActive(true);
            if (_allScenePanels[newState].motion != null)
                _allScenePanels[newState].motion.Open(true);
            
            currentPanel = _allScenePanels[newState];
            // The got-it button appears half a second after the panel opens. If the new state has
            // no panel, currentPanel keeps the previous one and no button is scheduled.
            Invoke(nameof(showGotit), 0.5f);
        }

        // currentState is updated before the state object is entered, so a NextState call from
        // that state's code counts from the new value.
        currentState = newState;
        stateMachine.EnterState(allStates[(int)newState], true);
    }

    private void showGotit()
    {
        gotItGO.SetActive(true);
    }

    public void GotIt()
    {
        // Only the panel and button are hidden here; advancing to the next step is left to the
        // state objects.
        if (currentPanel != null)
        {
            currentPanel.panel.SetActive(false);
            gotItGO.SetActive(false);
        }
        
        if (currentState == GameState.Tutorial_Done)
        {
            // Completion is stored as 1 under "TutorialComplete" in PlayerPrefs, so it persists
            // across sessions.
            PlayerPrefs.SetInt("TutorialComplete", 1);

            PhotonNetwork.offlineMode = false;
            Singleton<RougeGameManager>.GetInstance().isTesting = false;
            Singleton<RougeGameManager>.GetInstance().LoadLevel_Async(RougeGameManager.GameScenes.ConnectionScene,
                false);
        }
    }
    
    public void CreateHUD()
    {
        // Outside the editor, each call enlarges bl_HudInfo's max size by 10 and its arrow by 5,
        // so the growth adds up if this runs more than once.
        if (!Application.isEditor)
        {
            bl_HudInfo.m_MaxSize += 10;
            bl_HudInfo.Arrow.ArrowSize += 5;
        }
        bl_HudManager.instance.CreateHud(bl_HudInfo);
    }
    
    public void RemoveHUD()
    {
        // Unity carries out Destroy at the end of the frame, so the HUD removal below still runs.
        Destroy(gameObject);
        bl_HudManager.instance.RemoveHud(bl_HudInfo);
    }

    
    public void Update()
    {
        // The state machine exists only after Start, so frames before then skip the tick.
        if(stateMachine != null)
            stateMachine.Update();
    }

    public void TriggerSensorUpdate()
    {
        var _allDetected = triggerSensor.GetDetectedByComponent<PlayerTrigger>();
        // Once playerAtEnd is true, this method stops re-evaluating it. It becomes true only when
        // a PlayerTrigger is detected while the player is in the Locomotive ability, not while
        // climbing or in cover.
        if (!playerAtEnd && _allDetected != null)
        {
            if (_allDetected.Count > 0)
            {
                playerAtEnd = playerController.currentAbilityType == PlayerController.AbilityType.Locomotive;
            }
        }
    }
}

namespace RogueAgents.Tutorial
{
    /// <summary>
    /// Base step with empty hooks. Subclasses override Enter to set up controls and Update to
    /// detect completion and call NextState on the shared sceneControl.
    /// </summary>
    public class TutorialState : State
    {
        protected NewUserSceneControl sceneControl;

        public TutorialState(NewUserSceneControl _sceneControl)
        {
            sceneControl = _sceneControl;
        }
        public override void Enter()
        {
        }
        
        public override void Exit()
        {
        }
        
        public override void Update()
        {
        }
    }

    public class Selection_Language_State : TutorialState
    {
        public Selection_Language_State(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        /// <summary>
        /// Opens the language page through PageManager, which must be a TutorialPageManager here;
        /// otherwise the as cast gives null.
        /// </summary>
        public override void Enter()
        {
            (Singleton<PageManager>.GetInstance() as TutorialPageManager).OpenPage(TutorialPageManager.Pages.LanguagePage);
        }
        
        public override void Exit()
        {
        }
        
        public override void Update()
        {
        }
    }
   
    public class Selection_Graphics_State : TutorialState
    {
        public Selection_Graphics_State(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        /// <summary>
        /// Uses the same page mechanism as the language step to open the graphics page.
        /// </summary>
        public override void Enter()
        {
            (Singleton<PageManager>.GetInstance() as TutorialPageManager).OpenPage(TutorialPageManager.Pages.GraphicPage);
        }
        
        public override void Exit()
        {
        }
        
        public override void Update()
        {
        }
    }

    public class Tutotial_Start : TutorialState
    {
        private float enterTime;
        public bool enterNextState;
        public Tutotial_Start(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }
        
        public override void Enter()
        {
            // Time.time + 1 schedules the advance one second after entry. enterNextState keeps
            // Update from calling NextState more than once.
            enterTime = Time.time + 1;
            enterNextState = false;
            (Singleton<PageManager>.GetInstance() as TutorialPageManager).OpenPage(TutorialPageManager.Pages.GameplayPage);

            // The player is spawned here, before any step that reads playerController.
            sceneControl.SpawnPlayer();
        }
        
        public override void Exit()
        {
        }
        
        public override void Update()
        {
            if (!enterNextState && Time.time > enterTime)
            {
                sceneControl.NextState();
                enterNextState = true;
            }
        }
    }
    
    public class Tutorial_Aim : TutorialState
    {
        public bool exit;
        public Tutorial_Aim(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.AimButton);
        }
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                // The aim button is enabled in Enter and disabled again on the first Fire2 press,
                // which advances straight away with no delay.
                if (ControlFreak2.CF2Input.GetButtonDown("Fire2"))
                {
                    exit = true;
                    ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.AimButton);
                    sceneControl.NextState();
                }
            }
        }
    }

    public class Tutorial_Aim_Toggle : TutorialState
    {
        public bool exit;
        public Tutorial_Aim_Toggle(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            exit = false;
            // TouchZone stays enabled while this step runs and is disabled in Exit; this is the
            // only state here that cleans up in Exit.
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.TouchZone);
        }
        public override void Exit()
        {
            ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.TouchZone);
        }

        public override void Update()
        {
            if (!exit)
            {
                // Index 2 is the middle button in Unity's mouse button numbering.
                if (ControlFreak2.CF2Input.GetMouseButtonDown(2))
                {
                    exit = true;
                    sceneControl.NextState();
                }
            }
        }
    }

    public class Tutorial_Fire : TutorialState
    {
        public bool exit;
        private float enterTime;
        public Tutorial_Fire(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            exit = false;
            // FireZone is left enabled after this step.
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.FireZone);
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                // An enterTime of 0 means no advance is pending. Example: Fire1 at Time.time 12.3
                // sets 13.3, and the first frame after 13.3 resets it to 0 and calls NextState
                // once.
                if (ControlFreak2.CF2Input.GetButtonDown("Fire1"))
                {
                    enterTime = Time.time + 1;
                    exit = true;
                }
            }
             
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_Aim_Exit : TutorialState
    {
        public bool exit;
        private float enterTime;
         
        public Tutorial_Aim_Exit(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            enterTime = 0;
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.AimButton);
        }
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                if (ControlFreak2.CF2Input.GetButtonDown("Fire2"))
                {
                    exit = true;
                    // The aim button is disabled at once, but the advance waits 0.5 seconds, using
                    // the same 0-means-idle timer as Tutorial_Fire.
                    enterTime = Time.time + 0.5f;
                    ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.AimButton);
                }
            }
             
                            
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_Reload : TutorialState
    {
        public bool exit;
        private float enterTime;
        public Tutorial_Reload(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            // onReload removes itself from onTap on the first tap, so only one tap starts the 2.5
            // second wait.
            SlideSelector.GetInstance().onTap += onReload;
            enterTime = 0;
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.SlideComponent);
        }

        private void onReload()
        {
            enterTime = Time.time + 2.5f;
            ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.SlideComponent);
            SlideSelector.GetInstance().onTap -= onReload;

        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_SwitchWeapon : TutorialState
    {
        public bool exit;
        private float enterTime;
        public Tutorial_SwitchWeapon(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            SlideSelector.GetInstance().onSelectorChange += onWeaponSwitch;
            enterTime = 0;
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.SlideComponent);
        }

        /// <summary>
        /// The switch direction is ignored: any change unsubscribes this handler and starts a one
        /// second wait.
        /// </summary>
        private void onWeaponSwitch(bool next)
        {
            SlideSelector.GetInstance().onSelectorChange -= onWeaponSwitch;
            enterTime = Time.time + 1;
            ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.SlideComponent);

        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_Cover : TutorialState
    {
        public bool exit;
        private float enterTime;

        public Tutorial_Cover(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            enterTime = 0;
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.DogeButton);
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                // Completion is polled from the player's ability type rather than from input.
                // Reaching Cover disables the DogeButton, and the step advances one second later.
                if (sceneControl.playerController.currentAbilityType == PlayerController.AbilityType.Cover)
                {
                    exit = true;
                    enterTime = Time.time + 1;
                    ControlRigController.GetInstance().EnableButton(false, ControlRigController.RigElement.DogeButton);
                }
            }
             
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_CoverVault : TutorialState
    {
        public bool exit;
        private float enterTime;

        public Tutorial_CoverVault(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            enterTime = 0;
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.JumpButton);
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                // Vaulting starts a two second wait; the JumpButton stays enabled for later steps.
                if (sceneControl.playerController.currentAbilityType == PlayerController.AbilityType.Vault)
                {
                    exit = true;
                    enterTime = Time.time + 2;
                }
            }
            
            if(enterTime != 0 && Time.time > enterTime)
            {
                enterTime = 0;
                sceneControl.NextState();
            }
        }
    }

    public class Tutorial_FreeLook : TutorialState
    {
        public bool exit;
        private float enterTime;

        public Tutorial_FreeLook(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            exit = false;
            ControlRigController.GetInstance().EnableButton(true, ControlRigController.RigElement.TouchZone);
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                var _input = new Vector3(ControlFreak2.CF2Input.GetAxis("Mouse X"), ControlFreak2.CF2Input.GetAxis("Mouse Y"), 0);

                // The combined look axes must exceed 0.1. For example, 0.08 on each axis gives
                // about 0.113 and advances, while 0.07 on each gives about 0.099 and does not.
                if (_input.magnitude > 0.1f)
                {
                    exit = true;
                    sceneControl.NextState();
                }
            }
        }
    }

    public class Tutorial_Move : TutorialState
    {
        public bool exit;
        private float enterTime;

        public Tutorial_Move(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            enterTime = 0;
            exit = false;
            // From here every rig element is enabled and the HUD is created; the step ends as soon
            // as the player starts climbing.
            ControlRigController.GetInstance().EnableAllElements(true);
            sceneControl.CreateHUD();
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                if (sceneControl.playerController.currentAbilityType == PlayerController.AbilityType.Climb)
                {
                    exit = true;
                    sceneControl.NextState();
                }
            }
        }
    }

    public class Tutorial_Climb : TutorialState
    {
        public bool exit;
        private float enterTime;

        public Tutorial_Climb(NewUserSceneControl _sceneControl) : base(_sceneControl)
        {
        }

        public override void Enter()
        {
            enterTime = 0;
            exit = false;
            // All elements are turned off and then on again, leaving them all enabled for the
            // final stretch.
            ControlRigController.GetInstance().EnableAllElements(false);
            ControlRigController.GetInstance().EnableAllElements(true);
        }
        
        public override void Exit()
        {
        }

        public override void Update()
        {
            if (!exit)
            {
                // playerAtEnd comes from TriggerSensorUpdate. Once it is set, the rig is disabled
                // and NextState runs one second later, leading to Tutorial_Done.
                if (sceneControl.playerAtEnd)
                {
                    exit = true;
                    enterTime = Time.time + 1;
                    ControlRigController.GetInstance().EnableAllElements(false);
                }
            }
            
            if(enterTime != 0 && Time.time > enterTime)
            {
                sceneControl.NextState();
            }
        }
    }
}
