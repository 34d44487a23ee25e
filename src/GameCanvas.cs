using UnityEngine;
using UnityEngine.Events;

public class GameCanvas : MonoBehaviour {
	public AudioHandler audioHandler;
	public UnityEvent didPause = new UnityEvent();
	public UnityEvent didContinue = new UnityEvent();
	public UnityEvent didRetry = new UnityEvent();
	public UnityEvent didReturn = new UnityEvent();

	public void setTimeLimit(int timeLimit) {
		throw new System.NotImplementedException();
	}

	public void setTimeLeft(int timeLeft) {
		throw new System.NotImplementedException();
	}

	public void setPassengerTarget(int target) {
		throw new System.NotImplementedException();
	}

	public void setTotalCoins(int coins) {
		throw new System.NotImplementedException();
	}

	public void setPassengers(int passengers, bool animated) {
		throw new System.NotImplementedException();
	}

	public void setCoinsGained(int coins, bool animated) {
		throw new System.NotImplementedException();
	}

	public void setLevelName(string levelName) {
		throw new System.NotImplementedException();
	}

	public void setHatTheme(HatTheme hats) {
		throw new System.NotImplementedException();
	}

	public void showIntro() {
		throw new System.NotImplementedException();
	}

	public void showGameOver(bool timeUp) {
		throw new System.NotImplementedException();
	}

	public void showWin(Rating rating) {
		throw new System.NotImplementedException();
	}

	public bool setPaused(bool paused) {
		throw new System.NotImplementedException();
	}

	public void fadeOut() {
		throw new System.NotImplementedException();
	}
}
