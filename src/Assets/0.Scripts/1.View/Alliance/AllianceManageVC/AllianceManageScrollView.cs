/*
 * Shows the member list of the user's own alliance in a scroll view that recycles a pool of at
 * most 16 row objects. Start measures the row pitch and then either requests member data or, when
 * there is no gl, lays out 20 empty rows. ResponseFromServer parses the reply into
 * gl.AllianceMember and rebuilds the pool through InitScrollList, ResetScrollList and
 * UpdateScrollView. Each row object's name holds the index of the member it shows, and
 * scrollViewDidScroll keeps start_main_idx in step by moving rows from one end of the pool to the
 * other.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TextList = Etc.Classes.TableData.TextList;

[RequireComponent(typeof(ScrollRect))]
public class AllianceManageScrollView : NetworkObject, IBeginDragHandler
{
	/// <summary>
	/// Pooled row objects in screen order; each one's name is the gl.AllianceMember index it
	/// displays, so unit_list[0].name is the first visible index.
	/// </summary>
	[HideInInspector] public List<GameObject> unit_list;

	public AllianceManage alliance_manage;
	public GameObject prefab_scroll_list;
	public RectTransform scrolling_layer;
	/// <summary>
	/// Local position of the scrolling layer at rest; the reset position and the scroll offset in
	/// scrollViewDidScroll are both measured from it.
	/// </summary>
	Vector3 begin_drag_position;
	Color green_color;
	Color orange_color;
	/// <summary>
	/// Member index shown by the top pooled row; the recycling loops advance it one row at a time.
	/// </summary>
	int start_main_idx;
	int total_item_num;
	/// <summary>
	/// Vertical pitch between rows: prefab height plus ofs pixels, so a 100-pixel row gives 106.
	/// </summary>
	int scroll_item_distance;
	bool is_master;
	/// <summary>
	/// Size of the row pool; the literal 15 passed to UpdateScrollList is the last slot of a full
	/// pool.
	/// </summary>
	const int max_display_scroll_num = 16;
	const int ofs = 6;

	#region REQUEST
	enum REQUEST
	{
		GET_ALLIANCE_MEMBER,
	};
	/// <summary>
	/// Records which request is in flight, so ResponseFromServer knows how to parse the reply.
	/// </summary>
	REQUEST request_idx;
	#endregion


	void Start()
	{
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform>().rect.height + ofs;
		unit_list = new List<GameObject>();
		begin_drag_position = scrolling_layer.localPosition;
		green_color = new Color(0, (150 / 255f), 0);
		orange_color = new Color(255 / 255f, 141 / 255f, 0 / 255f);


		// Without gl, 20 placeholder rows are laid out, and UpdateScrollView leaves their contents
		// untouched.
		if (gl == null)
		{
			total_item_num = 20;
			InitScrollList();
			return;
		}

		requestAllianceMemberData();
	}

	/// <summary>
	/// Destroys any existing rows and creates min(total_item_num, 16) fresh ones, so a reply with 5
	/// members makes 5 rows and one with 40 makes 16.
	/// </summary>
	void InitScrollList()
	{
		if (prefab_scroll_list == null)
			return;

		foreach(var item in unit_list)
		{
			Destroy(item);
		}
		unit_list.Clear();

		for (int i = 0; i < max_display_scroll_num; i++)
		{
			if (i >= total_item_num)
				break;

			GameObject obj = (GameObject)Instantiate(prefab_scroll_list);
			unit_list.Add(obj);
		}

		ResetScrollList();
	}

	void ResetScrollList()
	{
		// The content height covers every member, not only the pooled rows, so the scroll range
		// spans the full list: 20 members at a 106 pitch give 2120.
		scrolling_layer.sizeDelta = new Vector2(1250f, total_item_num * scroll_item_distance);
		scrolling_layer.localPosition = new Vector3(begin_drag_position.x, begin_drag_position.y, 0);
		Vector3 start_pos = scrolling_layer.position;

		int idx = 0;
		foreach(var item in unit_list)
		{
			item.transform.name = idx.ToString();
			item.transform.SetParent(scrolling_layer.transform);
			RectTransform item_rect = item.GetComponent<RectTransform>();
			item_rect.localScale = Vector3.one;
			// Each row is first snapped to the layer's world position, then shifted down in local
			// space by its index times the pitch.
			item_rect.position = start_pos;
			item_rect.localPosition = new Vector3(item_rect.localPosition.x, item_rect.localPosition.y - ( idx * scroll_item_distance ), 0);
			++idx;
		}

		// A pending config press is consumed here and replayed against the freshly built rows.
		if( alliance_manage.isConfigPressed ) {
			alliance_manage.isConfigPressed = false;
			alliance_manage.OnTouchConfig();
		}

		// The view starts at the top again, matching the row names 0 upward that were just
		// assigned.
		start_main_idx = 0;
		UpdateScrollView();
	}

	/// <summary>
	/// Fills every pooled row from gl.AllianceMember at the index in its name; row 0 gets the badge
	/// because ResponseFromServer stores the master there.
	/// </summary>
	void UpdateScrollView()
	{
		if (gl == null)
			return;

		foreach(var item in unit_list)
		{
			int idx = int.Parse(item.name);
			AllianceManageContentPointer ptr = item.GetComponent<AllianceManageContentPointer>();

			if( idx == 0 ) {
				ptr.master_badge.enabled = true;
			} else {
				ptr.master_badge.enabled = false;
			}

			ptr.allianceManage = alliance_manage;
			ptr.company_name.text = gl.AllianceMember[idx].company_name;
			ptr.nick_name.text = gl.AllianceMember[idx].nick_name;
			// Ranks of 30000 or above are shown as a dash.
			if( gl.AllianceMember[idx].rank < 30000 ) {
				ptr.rank.text = gl.AllianceMember[idx].rank.ToString();
			} else {
				ptr.rank.text = "-";
			}
			ptr.company_value.text = Currency.currencyL(gl.AllianceMember[idx].value);
			ptr.passenger.text = Currency.currency(gl.AllianceMember[idx].passenger);
			ptr.cargo.text = Currency.currency(gl.AllianceMember[idx].cargo);

			// Only the master sees the accept button, and only on members whose alliance_id is
			// negative.
			if( is_master && gl.AllianceMember[idx].alliance_id < 0 ) {
				ptr.accept_button.gameObject.SetActive( true );
			} else {
				ptr.accept_button.gameObject.SetActive( false );
			}



			if( gl.AllianceMember[idx].idx == gl.UserIDNum[0] ) {	//	나 일때는 버튼 block. 
				ptr.view_button.interactable = false;		//	보기
				ptr.mail_button.interactable = false;		//	우편
			} else {
				ptr.view_button.interactable = true;
				ptr.mail_button.interactable = true;
			}

			// Colour priority is negative alliance_id green first, then the user's own row orange,
			// otherwise black.
			if (gl.AllianceMember[idx].alliance_id < 0) {
				ptr.company_name.color = green_color;
			} else if (gl.AllianceMember[idx].idx == gl.UserIDNum[0]) {
				ptr.company_name.color = orange_color;
			} else {
				ptr.company_name.color = Color.black;
			}
		}
	}

	/// <summary>
	/// Returns true without gl and false for index -1; otherwise it returns whether the alliance at
	/// that array index has the user as master.
	/// </summary>
	bool IsMaster (int alliance_array_idx) {
		if (gl == null)
			return true;

		if (alliance_array_idx == -1)
			return false;

		if (gl.Alliance [alliance_array_idx].master_id == gl.UserIDNum [0])
			return true;

		return false;
	}

	/// <summary>
	/// Recycles one row: the row at first_idx is placed one pitch beyond the row at last_idx,
	/// renamed to its index plus or minus 16, and moved to the other end of unit_list. Passing (0,
	/// 15) moves the top row below the bottom, so row 3 becomes row 19; (15, 0) moves the bottom
	/// row above the top, so row 19 becomes row 3. Equal indexes do nothing.
	/// </summary>
	void UpdateScrollList(int first_idx, int last_idx)
	{
		int dir = 0;
		if (first_idx < last_idx)
			dir = 1;
		else if (first_idx > last_idx)
			dir = -1;
		else
			return;


		RectTransform prev_rect = unit_list[last_idx].GetComponent<RectTransform>();
		RectTransform next_rect = unit_list[first_idx].GetComponent<RectTransform>();
		Vector3 prev_pos = prev_rect.localPosition;
		// dir is 1 when moving down and -1 when moving up, so the y offset lands below or above
		// the anchor row.
		next_rect.localPosition = new Vector3(prev_pos.x, prev_pos.y - (dir * scroll_item_distance), 0);


		string item_name = unit_list[first_idx].name;
		int item_idx = int.Parse(item_name);
		int next_item_idx = item_idx + dir * max_display_scroll_num;



		unit_list[first_idx].transform.name = next_item_idx.ToString();
		GameObject changed_item = unit_list[first_idx];

		unit_list.RemoveAt(first_idx);
		if (first_idx < last_idx) 
		{
			unit_list.Add (changed_item);
		} 
		else 
		{
			unit_list.Insert (0, changed_item);
		}

		//	컨텐츠 갱신
		UpdateScrollView();
	}

	public void OnBeginDrag(PointerEventData ev)
	{
		//	갯수가 max 이하이면 스크롤 할 필요가 없다.
		if (total_item_num <= max_display_scroll_num)
			return;

		// Re-reads the first visible index from the top row before each drag.
		start_main_idx = int.Parse(unit_list[0].name);
	}

	/// <summary>
	/// Turns the layer's offset from its rest position into a row count next_f, then recycles rows
	/// until the pool covers it. Going down needs next_f to pass start_main_idx + 1, while going up
	/// needs it below start_main_idx, so small movements do not flip rows back and forth. Example:
	/// with start_main_idx 0, 40 members and an offset of 2.3 rows, n = 2, rows 0 and 1 become 16
	/// and 17, and start_main_idx ends at 2.
	/// </summary>
	public void scrollViewDidScroll()
	{
		// Guards the division below while the row pitch is still 0, before Start has measured it.
		if (scroll_item_distance == 0) {
			return;
		}
		Vector3 curr_pos = scrolling_layer.localPosition;
		float next_f = (curr_pos.y - begin_drag_position.y) / scroll_item_distance;
		if (start_main_idx + max_display_scroll_num < total_item_num && next_f > start_main_idx + 1) {
			int n = (int)next_f - start_main_idx;

			for (int i = 0; i < n; i++) {
				UpdateScrollList (0, 15);

				start_main_idx = int.Parse (unit_list [0].name);
				// Stops once the bottom pooled row shows the last member.
				if (start_main_idx + max_display_scroll_num >= total_item_num)
					break;
			}
		} else if (start_main_idx > 0 && next_f < start_main_idx) {
			int n = start_main_idx - (int)next_f;
			for (int i = 0; i < n; i++) {
				UpdateScrollList (15, 0);

				start_main_idx = int.Parse (unit_list [0].name);
				// Stops once the top row is member 0 again.
				if (start_main_idx <= 0)
					break;
			}
		}
	}

	/// <summary>
	/// Works out whether the user is master of the current alliance, then asks the server for its
	/// members, sending the user's alliance_id, user ID and password joined by the "` " separator.
	/// </summary>
	public void requestAllianceMemberData()
	{
		int arrayIdx = gl.getAllianceArrayIndex ( gl.AllianceIdx );

		if (gl.Alliance[arrayIdx].master_id == gl.UserIDNum[0]) {
			is_master = true;
		} else {
			is_master = false;
		}

		string msg = gl.User.alliance_id.ToString() + "` " +gl.UserID + "` " + gl.Passwd; //	alliance_idx

		request_idx = REQUEST.GET_ALLIANCE_MEMBER;
		RequestToServer("alliance/get_alliance_member.php", msg);
	}

	protected override void ResponseFromServer (string content)
	{
		switch (request_idx) 
		{
		case REQUEST.GET_ALLIANCE_MEMBER:
			{
				int index = 0;

				// Reply fields are separated by "` " and the last one must be the ok token. In
				// order they are master id, member count, eight fields per member (id,
				// alliance_id, company name, nickname, rank, value, passenger, cargo), then one
				// option value.
				string[] splits = Regex.Split (content, "` ");
				if (splits[splits.Length - 1].Equals("load_alliance_member_ok")) {
					//	0. 나, 1, 2, 3, 4, ..
					int my_id = gl.getAllianceArrayIndex( gl.AllianceIdx );
					int master_idx = int.Parse (splits[index++]);
					total_item_num = int.Parse(splits[index++]);
					gl.AllianceMemberNum = total_item_num;

					// Members are placed by status: master at 0, members with positive alliance_id
					// from 1 upward, and the rest from the end downward. With 4 members arriving
					// as master, accepted, pending, accepted, they land at 0, 1, 3 and 2.
					int joined_idx = total_item_num - 1;
					int accepted_idx = 1;
					for (int i = 0; i < total_item_num; i++) 
					{
						int idx = int.Parse(splits[index++]);
						int alliance_id = int.Parse(splits[index++]);

						int list_idx = 0;
						if (idx == master_idx) 
						{
							list_idx = 0;
						} 
						else if (alliance_id > 0) 
						{
							list_idx = accepted_idx++;
						} 
						else 
						{
							list_idx = joined_idx--;
						}

						gl.AllianceMember[list_idx].idx = idx;
						gl.AllianceMember[list_idx].alliance_id = alliance_id;
						gl.AllianceMember[list_idx].company_name = splits[index++];
						gl.AllianceMember[list_idx].nick_name = splits[index++];
						gl.AllianceMember[list_idx].rank = int.Parse(splits[index++]);
						gl.AllianceMember[list_idx].value = long.Parse(splits[index++]);
						gl.AllianceMember[list_idx].passenger = int.Parse(splits[index++]);
						gl.AllianceMember[list_idx].cargo = int.Parse(splits[index++]);
					}

					// The trailing option value is stored as option[0] of the user's alliance.
					gl.Alliance [my_id].option [0] = int.Parse (splits [index++]);
					if ( IsMaster( my_id ) && gl.AllianceMemberNum > 1) {	// master는 인원이 다 빠지고 난 후에야 탈퇴할 수 있다.
						SetGui.SetButton( alliance_manage.button_withdraw, false );
					} else {
						SetGui.SetButton( alliance_manage.button_withdraw, true );
					}


					InitScrollList();
				} else {
					// Any other reply is shown raw, in brackets, in a message box.
					gl.MessageAdd = "[" + content + "]";
					showMessageBox (2, 15);
				}
			}
			break;
		}
	}
}
