/*
 * One row of the alliance list. It holds the row's UI parts and its position in gl.Alliance, and a
 * tap selects that alliance and opens its member view.
 */
using UnityEngine;
using UnityEngine.UI;

public class AllianceListContentPointer : BaseObject {
	public Image alliance_logo;
	public Text alliance_rank;
	public Text alliance_name;
	public Text alliance_company_num;
	public Text alliance_passenger_num;
	public Text alliance_cargo_num;
	
	private int alliance_array_idx;
	
	public int allianceArrayIdx {
		get {
			return this.alliance_array_idx;
		}
		set {
			this.alliance_array_idx = value;
		}
	}
	
	public void SetTextColor(Color c) {
		this.alliance_name.color = c;
	}
	
	public void OnTouchButton() {
		
		if(this.gl != null) {
			this.gl.PlaySound_OpeningSubMenu();
			// Copies the alliance's own idx, not the array position. AllianceJoin later maps it
			// back with getAllianceArrayIndex.
			this.gl.AllianceIdx = this.gl.Alliance[this.alliance_array_idx].idx;
		}
		
		// The member view opens even when gl is null; in that case no alliance is selected.
		Instantiate(Resources.Load<GameObject>("SubView/Alliance/AllianceMemberVC"));
	}
}
