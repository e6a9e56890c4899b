using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class QuestPage : MonoBehaviour {

	private int index;
	private int pageIndex;

	public List<Text> labels;
	public List<Text> values;

	public Text indexLabel;
	public Text chronicle;

	public JournalPageAnimator animator;

	// Use this for initialization
	void Start () {
		index = 0;
		pageIndex = 0;
	}

	// Update is called once per frame
	void Update () {
		
	}


	public void SetupPage(){

		// Shows at most eight quests and blanks unused rows; labels and values need at least eight
		// entries each.
		for (int i = 0; i < 8; i++){
			if (GameSystem.sLib.allQuests.Length > i){
				labels[i].text = GameSystem.sLib.allQuests[i].title;
				// Every quest in allQuests must have a questLog entry or the dictionary lookup
				// throws.
				values[i].text = GameSystem.data.questLog[GameSystem.sLib.allQuests[i]].ToString();
			}
			else{
				labels[i].text = string.Empty;
				values[i].text = string.Empty;
			}
		}
	}

	public void OnEnable(){
		transform.parent.parent.GetComponent<MenuController>().SetFocus(gameObject.GetComponent<UIFocusGroup>().focus,true,true);
		animator.TurnPage(Engine.lastBumper);
		SetupPage();
	}

	public void OnDisable(){

	}

	public void UpdateContent(GameObject g){
		// Pages are the quest count over eight rounded up, never below one: 20 quests show 3 pages.
		int maxPages = ((GameSystem.data.questLog.Count + 7) / 8) > 1 ? ((GameSystem.data.questLog.Count + 7) / 8) : 1;
		indexLabel.text = (pageIndex + 1) + " / " + (maxPages);

	}

}
