// Stand-in for PlayMaker, not PlayMaker: what the game's scripts call, and AddState and AddTransition
// for the host to set up states. Each state entered prints a line.
using System.Collections.Generic;
using System.Linq;
using HutongGames.PlayMaker;
using UnityEngine;

/// <summary>
/// Enters its Fsm's first state on Start and runs the active state's actions each frame.
/// </summary>
public class PlayMakerFSM : MonoBehaviour {
    Fsm _Fsm;

    public Fsm Fsm => _Fsm ??= new Fsm { GameObject = gameObject };
    public FsmVariables FsmVariables => Fsm.Variables;
    public string ActiveStateName => Fsm.ActiveStateName;

    public void SendEvent(string eventName) => Fsm.Event(new FsmEvent(eventName));

    /// <summary>
    /// The start state is the first one given to AddState, whereas PlayMaker enters the start state
    /// set on the FSM itself.
    /// </summary>
    void Start() => Fsm.Enter(Fsm.StartState);
    void Update() => Fsm.Update();
    void OnDestroy() => Fsm.Stop();
}

namespace HutongGames.PlayMaker {
    public class Fsm {
        public const string Finished = "FINISHED";

        class State {
            public string Name;
            public FsmStateAction[] Actions;
            public Dictionary<string, string> Transitions = new Dictionary<string, string>();
        }

        readonly Dictionary<string, State> _States = new Dictionary<string, State>();
        State _Active;
        bool _Stopped;

        public GameObject GameObject { get; internal set; }
        public FsmVariables Variables { get; } = new FsmVariables();
        public string ActiveStateName => _Active?.Name;
        internal string StartState { get; private set; }

        public void AddState(string name, params FsmStateAction[] actions) {
            _States[name] = new State { Name = name, Actions = actions };
            StartState ??= name;
            actions.ToList().ForEach(action => action.Fsm = this);
        }

        public void AddTransition(string fromState, string eventName, string toState) =>
            _States[fromState].Transitions[eventName] = toState;

        /// <summary>
        /// Takes the active state's transition on the event, if it has one; a stopped FSM ignores events.
        /// </summary>
        public void Event(FsmEvent fsmEvent) {
            if (!_Stopped && _Active != null && _Active.Transitions.TryGetValue(fsmEvent.Name, out var toState)) {
                Enter(toState);
            }
        }

        internal void Enter(string name) {
            var state = _States[name];
            Stop();
            _Stopped = false;
            _Active = state;
            System.Console.WriteLine($"{GameObject.name} FSM: {name}");
            state.Actions.ToList().ForEach(action => action.Finished = false);
            Run(state, action => action.OnEnter());
        }

        internal void Update() => Run(_Active, action => action.OnUpdate());

        internal void Stop() {
            _Active?.Actions.ToList().ForEach(action => action.OnExit());
            _Stopped = true;
        }

        /// <summary>
        /// Runs the unfinished actions while the state is active; FINISHED follows when all are done.
        /// </summary>
        void Run(State state, System.Action<FsmStateAction> step) {
            foreach (var action in state.Actions) {
                if (!action.Finished) {
                    step(action);
                }
                if (_Active != state) {
                    return;
                }
            }
            if (state.Actions.All(action => action.Finished)) {
                Event(new FsmEvent(Finished));
            }
        }
    }

    public abstract class FsmStateAction {
        public Fsm Fsm { get; internal set; }
        public GameObject Owner => Fsm.GameObject;
        internal bool Finished;

        public virtual void OnEnter() { }
        public virtual void OnUpdate() { }
        public virtual void OnExit() { }

        public void Finish() => Finished = true;
    }

    public class FsmEvent {
        public FsmEvent(string name) => Name = name;
        public string Name { get; }
    }

    public class FsmFloat {
        public float Value;

        public static implicit operator FsmFloat(float value) => new FsmFloat { Value = value };
    }

    public class FsmGameObject {
        public GameObject Value;
    }

    public class FsmVariables {
        readonly Dictionary<string, object> _Variables = new Dictionary<string, object>();

        public FsmFloat GetFsmFloat(string name) => Get<FsmFloat>(name);
        public FsmGameObject GetFsmGameObject(string name) => Get<FsmGameObject>(name);

        T Get<T>(string name) where T : new() => (T)(_Variables.TryGetValue(name, out var v) ? v : _Variables[name] = new T());
    }
}

namespace HutongGames.PlayMaker.Actions {
    /// <summary>
    /// Moves its owner towards the target each frame; the move itself is the subclass's.
    /// </summary>
    public abstract class MoveTowards : FsmStateAction {
        public FsmGameObject targetGameObject = new FsmGameObject();
        public FsmFloat maxSpeed = 10f;
        public FsmFloat finishDistance = 1f;
        public FsmEvent finishEvent;
        protected GameObject go;
        protected Vector3 targetPos;

        public override void OnUpdate() => DoMoveTowards();

        protected bool UpdateTargetPos() {
            go = Owner;
            var target = targetGameObject.Value;
            if (target) {
                targetPos = target.transform.position;
            }
            return go && target;
        }

        protected abstract void DoMoveTowards();
    }
}
