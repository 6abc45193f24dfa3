/*
 * Defines room states that react to server card data and a MonoBehaviour that holds the active
 * one. RoomStateManager keeps a single IRoomState and calls its RoomUpdate every frame once a
 * state is set. It exposes itself through a static instance assigned in Awake. ArrangeState passes
 * server card values to CardCreatorArrange. CompareState shows the countdown with a waiting
 * message once arranging is done. EnterState starts the card-deal coroutine on the manager's
 * RoomAnimation.
 */
using UnityEngine;
/// <summary>
/// managing room flow
/// </summary>
namespace Assets.CapsaSusun.Interfaces {
    public interface IRoomState {
        void RoomUpdate();
        void GetValueServer(CardManager cardManager, string[] serverData);
    }
}

namespace Assets.CapsaSusun.States{
    public class ArrangeState : Assets.CapsaSusun.Interfaces.IRoomState {
        private RoomStateManager _roomManager;
        private CardCreatorArrange _cardCreatorArrange;

        public ArrangeState(RoomStateManager manager, CardCreatorArrange cardCreatorArrange) {
            _cardCreatorArrange = cardCreatorArrange;
        }

        public void RoomUpdate() {
        }

        public void GetValueServer(CardManager cardManager, string[] serverData){
            Debug.Log("arrange value");
            _cardCreatorArrange.CreateCard(cardManager, serverData);
        }
    }
}

namespace Assets.CapsaSusun.States{
    public class CompareState : Assets.CapsaSusun.Interfaces.IRoomState {

        public CompareState(RoomStateManager manager) {
        }

        public void RoomUpdate() {
        }

        public void GetValueServer(CardManager cardManager, string[] serverData) {
			// Until arrangeDone is set, server data reaching this state is ignored.
			if (RoomScene.Instance.arrangeDone){

				Debug.Log("CompareState");
				RoomScene.Instance.SetActiveCountdown(true);
				RoomScene.Instance.timerText.text = StringDataManager.GetString("INROOM", "WAITING_OTHERS_FINISH");
			}
        }
    }
}

namespace Assets.CapsaSusun.States{
    public class EnterState : Assets.CapsaSusun.Interfaces.IRoomState {
		private RoomStateManager _roomManager;
		private RoomAnimation _roomAnimation;

        public EnterState(RoomStateManager manager) {
			_roomManager = manager;
			// GetComponent means RoomAnimation must sit on the same GameObject as the manager;
			// otherwise StartDistribute fails on a null component.
			_roomAnimation = _roomManager.GetComponent<RoomAnimation>();
        }

        public void RoomUpdate() {
		}

        public void GetValueServer(CardManager cardManager, string[] serverData) {
        }

		public void StartDistribute(string[] cardValue){

			// The coroutine runs on the RoomAnimation component, so it stops if that component's
			// GameObject is disabled or destroyed.
			_roomAnimation.StartCoroutine(_roomAnimation.DistributeCard(cardValue));
		}
	}
}

public class RoomStateManager : MonoBehaviour {

	private Assets.CapsaSusun.Interfaces.IRoomState _activeState;
	public static RoomStateManager instance;
	private void Awake() {
		instance = this;
	}

	void Update() {
		if (_activeState != null) {
			_activeState.RoomUpdate();
		}
	}

	public void SwitchState(Assets.CapsaSusun.Interfaces.IRoomState newState) {
		// No exit or enter hook runs on either state, and passing null stops the per-frame
		// RoomUpdate calls.
		_activeState = newState;
	}
}
