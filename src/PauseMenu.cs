/*
 * Fills the pause page of the journal. When enabled, it force-focuses its UIFocusGroup's focus
 * through the MenuController two parents up and turns the page toward Engine.lastBumper. It then
 * writes play time, deaths, the current main-quest hint and a completion percentage from
 * GameSystem data. Update refreshes the clock every 60 frames, and Reset reloads the active scene.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {

	public Transform canvas;
	public SpriteRenderer bar;
	public JournalPageAnimator animator;

	public Text gameTime;
	public Text deaths;
	public Text questMemo;
	public Text percentage;

	private int holdingZ;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {

		// At 60 frames per second this is about once a second.
		if (Time.frameCount % 60 == 0){
			RefreshTime();
		}
	}

	public void OnEnable(){
		transform.parent.parent.GetComponent<MenuController>().SetFocus(gameObject.GetComponent<UIFocusGroup>().focus,true,true);
		animator.TurnPage(Engine.lastBumper);
		RefreshTime();
		RefreshData();
	}

	public void Reset(){
		Time.timeScale = 1;
		GameSystem.data.ResetLevel();
		SceneManager.LoadScene(SceneManager.GetActiveScene().name);
	}

	public void RefreshData(){
		questMemo.text = GetMemo();
		deaths.text = GameSystem.data.deaths.ToString();
		// Truncates: 15 of 40 flags complete gives 37.5, shown as 37%.
		int percent = (int)(((float)GetTotalCompleteQuestFlags() / GameSystem.sLib.allQuestFlags.Length) * 100);
		percentage.text = percent.ToString() + "%";
	}

	public void RefreshTime(){
		
		// Unscaled time keeps the clock running while paused. A total of 3725 s shows as 1:02:05.
		float time = GameSystem.data.playTime + (Time.unscaledTime - GameSystem.timeSinceSave);
		int hr = (int)(time / 60 / 60);
		int min = (int)(time / 60 % 60);
		int sec = (int)(time % 60);

		string hrt = hr.ToString();
		string mint = min < 10 ? "0" + min.ToString() : min.ToString();
		string sect = sec < 10 ? "0" + sec.ToString() : sec.ToString();
		
		gameTime.text = hrt + ":" + mint + ":" + sect; 

	}

	public int GetTotalCompleteQuestFlags(){
		int num = 0;
		foreach (KeyValuePair<QuestFlag, bool> flag in GameSystem.data.questFlagLog)
		{
			if (flag.Value)
			{
				num++;
			}
		}
		return num;
	}

	public string GetMemo(){
		foreach (KeyValuePair<Quest, QuestStatus> quest in GameSystem.data.questLog){
			if (quest.Key.mainQuest){
				if (quest.Value.Equals(QuestStatus.Started)){
					// Scans the flags from last to first and returns the hint of the latest flag
					// set true in the first started main quest that has one; it returns empty when
					// none match.
					for (int i = quest.Key.flags.Length - 1; i >= 0 ; i --){
						if (GameSystem.data.questFlagLog.ContainsKey(quest.Key.flags[i]) && GameSystem.data.questFlagLog[quest.Key.flags[i]]){
							return quest.Key.flags[i].hint;
						}
					}
				}
			}
		}
		return string.Empty;
	}


}
