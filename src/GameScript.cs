/*
 * Runs one timed drive through an ordered checkpoint list. The game stays paused through
 * Time.timeScale until StartGame activates the chosen vehicle, points the camera controller at it,
 * resets the score and timer, and unpauses. While running, Update ticks the timer and turns the
 * arrow toward the current checkpoint. Clearing the list or a countdown reaching zero calls
 * GameOver, which pauses again, adds the score to MainScript's money and shows the end screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameScript : MonoBehaviour 
{
	public static GameScript Instance;

	public bool isStart;

	[Header("Items")]
	public GameObject[] gameItems;
	public GameObject curGameItem;

	[Header("Timer")]
	public bool isIncreaseTime;
	public float curTime;
	public float maxTime;
	int min;
	int sec;
	public UILabel timerLabel;

	[Header("Score")]
	public UILabel scoreLabel;
	float _score;
	public float score
	{
		get
		{
			return _score;
		}
		set
		{
			_score = value;
			scoreLabel.text = ((int)_score).ToString();
		}
	}

	[Header("End")]
	public UILabel endScoreLabel;

	[Header("Checkpoints System")]
	public List<Checkpoint> checkpoints;
	public Checkpoint curCheckoint;
	public Transform arrow;
	public AudioSource soundCheckpoint;

	[Header("Car Settings")]
	public EVP.VehicleCameraController VCC;
	
	void InitCheckpointSystem()
	{
		foreach(Checkpoint chk in checkpoints)
		{
			chk.gameObject.SetActive(false);
		}

		curCheckoint = checkpoints[0];
		curCheckoint.gameObject.SetActive(true);
	}

	public void NextCheckpoint(Checkpoint _checkpoint)
	{
		// Only the head of the list scores, and a trigger from any other checkpoint is ignored.
		if(_checkpoint != curCheckoint)
		{
			Debug.Log("other checkpoint");
			return;
		}

		soundCheckpoint.Play();

		score += 100f;

		curCheckoint.gameObject.SetActive(false);
		// The list is consumed as the player advances, so index 0 is always the active checkpoint.
		checkpoints.RemoveAt(0);

		if(checkpoints.Count != 0)
		{
			curCheckoint = checkpoints[0];
			curCheckoint.gameObject.SetActive(true);
		}
		else
		{
			GameOver();
		}
	}

	void Awake()
	{
		Instance = this;
	}

	void Start()
	{
		// Frozen until StartGame sets the time scale back to 1.
		Time.timeScale = 0f;
	}

	void Update()
	{
		if(isStart)
		{
			UpdateTimer();
			UpdateArrow();
		}
	}

	void UpdateArrow()
	{
		if(curCheckoint != null)
		{
			// The arrow points along the vehicle-to-checkpoint direction, so it shows the bearing
			// from the car rather than from the arrow itself.
			arrow.LookAt(arrow.position + (curCheckoint.transform.position - curGameItem.transform.position));
		}
	}

	void UpdateTimer()
	{
		if(isIncreaseTime)
		{
			curTime += Time.deltaTime;
		}
		else
		{
			curTime -= Time.deltaTime;

			if(curTime <= 0f)
			{
				GameOver();
			}
		}

		min = Mathf.FloorToInt(curTime / 60);
		// Example: curTime 125.7 gives min 2 and sec 5, which displays as 02:05.
		sec = (int)(curTime % 60);

		timerLabel.text = ((min < 10) ? "0" : "") + min + ":" + ((sec < 10) ? "0" : "") + sec;
	}

	public void StartGame(int index)
	{
		score = 0;
		InitCheckpointSystem();

		foreach(GameObject gi in gameItems)
		{
			gi.SetActive(false);
		}

		curGameItem = gameItems[index];
		curGameItem.SetActive(true);

		VCC.target = curGameItem.transform;
		VCC.enabled = true;

		if(isIncreaseTime)
		{
			curTime = 0f;
		}
		else
		{
			curTime = maxTime;
		}

		isStart = true;

		Time.timeScale = 1f;
	}

	public void GameOver()
	{
		isStart = false;
		Time.timeScale = 0f;
		curGameItem.SetActive(false);

		AddMoney();

		endScoreLabel.text = "Your Score: " + (int)score;

		MainScript.Instance.OpenEnd();
	}

	public void AddMoney()
	{
		MainScript.Instance.money += (int)score;
	}
}
