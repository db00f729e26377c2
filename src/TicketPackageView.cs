/*
 * Hooks click handlers onto the assigned PvE and PvP ticket buttons; each handler reads an index
 * from the clicked object's name.
 */
using UnityEngine;

public class TicketPackageView : MonoBehaviour {
	public UIButtonColor[]
	pveTicketItems;
	
	public UIButtonColor[]
	pvpTicketItems;

	void Awake() {
		for(int loop = 0; loop < pveTicketItems.Length; ++loop) {
			UIEventListener.Get(pveTicketItems[loop].gameObject).onClick += OnPveItemClick;
		}

		for(int loop = 0; loop < pvpTicketItems.Length; ++loop) {
			UIEventListener.Get(pvpTicketItems[loop].gameObject).onClick += OnPvpItemClick;
		}
	}

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	private void OnPveItemClick(GameObject go) {
		// The name must start with a digit, for example "2_item" gives 2; otherwise int.Parse
		// throws.
		int index = int.Parse(go.name.Substring(0, 1));
	}
	
	private void OnPvpItemClick(GameObject go) {
		int index = int.Parse(go.name.Substring(0, 1));
	}
}
