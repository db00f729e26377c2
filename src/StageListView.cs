/*
 * Fills a grid of stage rows by reusing the grid's single child as the first row and cloning it
 * for the others. It then writes area, boss and button details into named children of each row.
 * Each setter looks its widget up by child name and returns quietly when any node on that path is
 * missing, so a row with an incomplete layout keeps its prefab values. SetStage currently writes
 * fixed sample data and does not use areaIndex.
 */
using UnityEngine;
using System.Text;

using CyvaNor.Helper;
using CyvaNor.Declarations.Enumeration;
using CyvaNor.Pattern;

public class StageListView : MonoBehaviour {
	public UISprite
    areaIcon;

	public UILabel
		areaName;

	public UIGrid
		uiGrid;
	
	/// <summary>
	/// Row template captured in Awake; SetStage dereferences it, so it must be set before SetStage
	/// runs.
	/// </summary>
	Transform
		bossStage = null;

    /// <summary>
    /// Chooses, for every row, between the cost display of SetSummonState and the count display of
    /// SetBattleState.
    /// </summary>
    bool
        isSummon = true;
    
	void Awake() {
        if (uiGrid == null) {
            return;
        }

        // Only a grid with exactly one child yields a template; with zero or several children
        // bossStage stays null.
        if (uiGrid.transform.childCount != 1) {
            return;
        }

        bossStage = uiGrid.transform.GetChild(0);
    }

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    private void SetAreaName(string str) {
        areaName.text = str;
    }
    private void SetAreaIcon(string sprName) {
        areaIcon.spriteName = sprName;
    }
    /// <summary>
    /// Every boss setter has this shape: a null stage or a missing named child ends the call with
    /// nothing changed.
    /// </summary>
    private void SetBossImage(GameObject stage, string icon) {
        if (stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("boss_image");
        if (child == null) {
            return;
        }

        UISprite sprite = child.GetComponent<UISprite>();
        if (sprite != null) {
            sprite.spriteName = icon;
        }
    }
    private void SetBossJob(GameObject stage, string job) {
        if (stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("boss_job");
        if (child == null) {
            return;
        }

        UILabel label = child.GetComponent<UILabel>();
        if (label != null) {
            label.text = job;
        }
    }
    private void SetBossLevel(GameObject stage, int level) {
        if (stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("boss_level");
        if (child == null) {
            return;
        }

        UILabel label = child.GetComponent<UILabel>();
        if (label != null) {
            label.text = level.ToString();
        }
    }
    private void SetBossName(GameObject stage, string name) {
        if (stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("boss_name");
        if (child == null) {
            return;
        }

        UILabel label = child.GetComponent<UILabel>();
        if (label != null) {
            label.text = name;
        }
    }
    /// <summary>
    /// Writes the button caption, picks a gold or jewel cost icon and shows the cost as the state
    /// text. The steps run in order and stop at the first missing node, so a missing cost_icon also
    /// leaves state_label unchanged.
    /// </summary>
    private void SetSummonState(GameObject stage, bool isGold, int cost) {
        if(stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("battle_button");
        if(child == null) {
            return;
        }

        Transform buttonChild = child.FindChild("button_label");
        if(buttonChild == null) {
            return;
        }

        UILabel buttonLabel = buttonChild.GetComponent<UILabel>();
        if(buttonLabel == null) {
            return;
        }

        buttonLabel.text = Singleton<StringTable>.Instance.GetString(StringType.UI, 1505);

        Transform costChild = child.FindChild("cost_icon");
        if(costChild == null) {
            return;
        }

        UISprite iconSprite = costChild.GetComponent<UISprite>();
        if(iconSprite == null) {
            return;
        }

        if(isGold) {
            iconSprite.spriteName = "img_gold";
        } else {
            iconSprite.spriteName = "img_jewel";
        }

        Transform stateChild = child.FindChild("state_label");
        if(stateChild == null) {
            return;
        }

        UILabel stateLabel = stateChild.GetComponent<UILabel>();
        if(stateLabel == null) {
            return;
        }

        stateLabel.text = cost.ToString();
    }
    private void SetBattleState(GameObject stage, int battleCnt) {
        if(stage == null) {
            return;
        }

        Transform child = stage.transform.FindChild("battle_button");
        if(child == null) {
            return;
        }

        Transform buttonChild = child.FindChild("button_label");
        if(buttonChild == null) {
            return;
        }

        UILabel buttonLabel = buttonChild.GetComponent<UILabel>();
        if(buttonLabel == null) {
            return;
        }

        buttonLabel.text = Singleton<StringTable>.Instance.GetString(StringType.UI, 1504);

        Transform costChild = child.FindChild("cost_icon");
        if(costChild == null) {
            return;
        }

        UISprite iconSprite = costChild.GetComponent<UISprite>();
        if(iconSprite == null) {
            return;
        }

        // The battle variant has no cost, so the icon is hidden instead of swapped.
        iconSprite.gameObject.SetActive(false);

        Transform stateChild = child.FindChild("state_label");
        if(stateChild == null) {
            return;
        }

        UILabel stateLabel = stateChild.GetComponent<UILabel>();
        if(stateLabel == null) {
            return;
        }

        // Builds "count/3" with a fixed maximum of 3, for example battleCnt 2 shows "2/3".
        StringBuilder sb = new StringBuilder();
        sb.Append(battleCnt);
        sb.Append("/");
        sb.Append(3);

        stateLabel.text = sb.ToString();
    }

	public void SetStage(int areaIndex) {
		// Test...
        SetAreaName("돌굴드르");
        SetAreaIcon("hero_battle_emblem");
		// Five rows: index 0 fills the existing template in place, and indexes 1 to 4 are copies
		// parented under the grid, so the grid ends with five children.
		for(int loop = 0; loop < 5; ++loop) {
			GameObject stage;
			if(loop == 0) {
				stage = bossStage.gameObject;
			} else {
				stage = NGUITools.AddChild(uiGrid.gameObject, bossStage.gameObject);
			}

            SetBossImage(stage, "focus_round");
            SetBossJob(stage, "워로드");
            SetBossLevel(stage, 86);
            SetBossName(stage, "대추장 아쿤카");

            if(isSummon == true) {
                SetSummonState(stage, false, 10);
            } else {
                SetBattleState(stage, 2);
            }
		}
		// Called after all rows exist so the grid arranges the cloned rows together with the
		// first.
		uiGrid.Reposition();
	}
}
