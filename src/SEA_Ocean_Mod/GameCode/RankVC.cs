/*
 * Shows the ranking screen: it re-sorts the company-value ranks locally, fills a virtual list of
 * pooled rows from the global rank tables, and lets the player open another company's data or
 * write it a message. Awake computes ranks and header text, then the Init coroutine builds the
 * 16-row pool, positions it and fills it; after that scrollViewDidScroll recycles rows as the
 * content moves and SortUnit switches category. Each row's GameObject name carries its data
 * position, and every lookup maps that position to the entry whose idx matches. Viewing a company
 * sends a request whose reply ResponseFromServer parses into slot 1 of the global arrays before
 * closing the screen.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using TGnet;
using Etc.Classes.Lang;
using Etc.Classes.Xml;
using Etc.Classes.File;

public class Rank : NetworkObject {

	/// <summary>
	/// Number of row objects InitScrollList creates and that are then recycled while scrolling.
	/// </summary>
	const int max_display_scroll_num = 16;
	/// <summary>
	/// Gap in pixels added to the row prefab height to get the spacing between rows.
	/// </summary>
	const int ofs = 4;

	public Text textTitle;
	public Text textChannel;
	public Text textRemainingTurn;
	public Text textRankText;
	public Text textCompanyText;
	public Text textNicknameText;
	public Text textValueText;
	public Text textRouteText;
	public Text textPlaneText;
	public Text textAllianceText;
	public Text textViewText;
	public Text textMailText;
	public Text textFinishText;
	public Text textMyRankText;
	public Text textMyRank;
	public Text textMyRankUpDown;
	public Text textMyRankVariation;
	public Text textStarText;
	public GameObject prefab_scroll_list;
	public GameObject scrolling_layer;
	public GameObject scroll_bar;

	/// <summary>
	/// Category tabs, indexed by rank_category; each tab's tag must parse as its own index for
	/// SortUnit.
	/// </summary>
	public Button[] buttonSorts = new Button[3];

	/// <summary>
	/// Row count for the current category; sets the content height and the last data position a row
	/// may show.
	/// </summary>
	[HideInInspector]
	int total_item_num;
	/// <summary>
	/// Prefix of each pooled row's name; the number after it is the row's data position, parsed
	/// back in several methods.
	/// </summary>
	string prefab_name = "scroll_content_";
	List<GameObject> unit_list;
	Vector3 begin_drag_position;
	/// <summary>
	/// Data position of the row currently at the top of the pool, unit_list[0].
	/// </summary>
	int start_main_idx;
	/// <summary>
	/// Stays false until the pool exists, so UpdateScrollView does nothing before Init runs.
	/// </summary>
	bool is_init_complete = false;
	/// <summary>
	/// Vertical step between row positions, the prefab height plus ofs; a 96-pixel row gives 100.
	/// </summary>
	int scroll_item_distance;
	Vector2 touch_pos = Vector2.zero;
	Vector2 past_touch_pos = Vector2.zero;
	/// <summary>
	/// Net movement since the current touch began, used to tell a tap from a drag.
	/// </summary>
	Vector2 touch_vec = Vector2.zero;
	/// <summary>
	/// Largest movement in pixels on either axis that still counts as a tap.
	/// </summary>
	float touch_offset = 12.0f;

	/// <summary>
	/// Active tab; indexes buttonSorts and the first dimension of the rank tables.
	/// </summary>
	int rank_category = (int)Global.RankCategory.VALUE;
	int[,] pre_rank = new int[3, 100];
	public Sprite spriteTab, spriteTabDn;
	public Sprite spriteGreen, spriteGray;

	enum REQUEST
	{
		GET_OTHER_COMPANY_DATA
	};
	/// <summary>
	/// Which request the next server reply belongs to; ResponseFromServer switches on it.
	/// </summary>
	REQUEST request_idx = REQUEST.GET_OTHER_COMPANY_DATA;

	/// <summary>
	/// Captures the content's start position and the row spacing before anything reads them; ranks
	/// and header text are ready here while the row pool waits for Init.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		unit_list = new List<GameObject>();
		// Saved so ResetScrollList can return the content here and scrollViewDidScroll can measure
		// from it.
		begin_drag_position = scrolling_layer.GetComponent<RectTransform> ().localPosition;
		scroll_item_distance = (int)prefab_scroll_list.GetComponent<RectTransform> ().rect.height + ofs;

		updateUserRank();
		updateView();

		StartCoroutine(Init());
	}

	/*
	 *  이 게임에선 코루틴이든, UPDATE든, 항상 강제 딜레이를 줘도 초기화가 뒤늦게 되면 오류가 난다.
	 *  아이폰으로 해봤을 때 스크롤바나 스크롤리스트가 제대로 나타나지 않았다.
	 *  
	 *  이유는 GameData에서 Config파일을 로딩을 해오는데 그 Config 파일이 로딩 완료가 되지 않은 시점에
	 *  Rank로 넘어와 버리기 때문이다. setting_xml.cs에서 ConfigLoading코루틴을 돌리는데
	 *  아이폰에서는 해상도 설정하며 어쩨는 다 뚫었는데 그 다음부터 딜레이가 엄청나게 걸린 것 같다.
	 *  
	 *  그 과정에서 NullportException도 발생했는데 앞으로 겪지 않기 위해서는 프로그램 구조를 변경하지 않는 이상
	 *  강제 딜레이를 주는 방법밖에 없을 것 같다.
	 * */

	IEnumerator Init()
	{
		yield return new WaitForSeconds(0.01f);

		InitScrollList ();
		if (gl.MusicOn == 1)
		{
			AudioSource source = GetComponent<AudioSource>();
			source.volume = gl.MusicVolume;
			source.loop = true;
			source.Play();

			gl.rankvc_opened = true;
		}

		// Names and positions the new rows before UpdateScrollView reads those names.
		ResetScrollList();
		UpdateScrollView ();
	}

	/// <summary>
	/// Recomputes ranks for category 0 only: the player's own entry gets gl.CompanyValue[0] as its
	/// value, then every entry's rank and idx are rewritten, followed by the player's rank and
	/// change.
	/// </summary>
	void updateUserRank()
	{
		int my_rank_index = -1;

		for(int i=0;i<gl.RankUserNum[0];i++)
		{
			pre_rank[0, i] = gl.UserRank[0, i].rank;

			// The player's entry is found by matching the old rank against my_rank[0]; if none
			// matches, my_rank_index stays -1 and the player's rank fields are left alone.
			if(gl.UserRank[0, i].rank == gl.User.my_rank[0])
			{
				gl.UserRank[0, i].value = gl.CompanyValue[0];
				my_rank_index = i;

				Debug.Log (gl.UserRank[0, i].company_name + " Value : " + gl.UserRank[0, i].value.ToString());
			}
		}

		// Every entry restarts at rank 1 and idx 0 before the pairwise counts below.
		for(int i=0;i<gl.RankUserNum[0];i++)
		{
			gl.UserRank[0, i].rank = 1;
			gl.UserRank[0, i].idx = 0;
		}

		// Each pair raises exactly one rank, that of the lower value or on a tie the later entry,
		// so ranks come out as 1..n with no duplicates. Example values 5, 9, 5: pair (0,1) makes
		// rank0 2, pair (0,2) makes rank2 2, pair (1,2) makes rank2 3, giving ranks 2, 1, 3.
		for (int i=0; i<gl.RankUserNum[0]-1; i++)
		{
			for (int j=i+1; j<gl.RankUserNum[0]; j++)
			{
				if(gl.UserRank[0, i].value < gl.UserRank[0, j].value)
				{
					gl.UserRank[0, i].rank++;
				}
				else
				{
					gl.UserRank[0, j].rank++;
				}
			}
		}

		// Same pairwise count on ranks, so idx ends as rank minus 1, the zero-based display
		// position rows look up; ranks 2, 1, 3 give idx 1, 0, 2. With fewer than two entries both
		// loops are skipped.
		for (int i=0; i<gl.RankUserNum[0]-1; i++)
		{
			for (int j=i+1; j<gl.RankUserNum[0]; j++)
			{
				if(gl.UserRank[0, i].rank > gl.UserRank[0, j].rank)
				{
					gl.UserRank[0, i].idx++;
				}
				else
				{
					gl.UserRank[0, j].idx++;
				}
			}
		}

		if (my_rank_index >= 0)
		{
			gl.User.my_rank [0] = gl.UserRank [0, my_rank_index].rank;
			// Positive change means the rank number went down, i.e. the company moved up; pre_rank
			// 7 and rank 4 give 3.
			gl.User.my_rank_change[0] = gl.UserRank[0, my_rank_index].pre_rank - gl.UserRank[0, my_rank_index].rank;
		}
	}

	/// <summary>
	/// Polls touch phases each frame in this order, so a gesture's movement is known before
	/// TouchEnded decides whether it was a tap.
	/// </summary>
	void Update()
	{
		TouchBegan ();
		TouchMoved ();
		TouchEnded ();
	}

	void TouchBegan()
	{
		// Only a single-finger touch starts tracking; the movement total is cleared at its start.
		if (Input.touchCount != 1)
		{
			return;
		}
		if (Input.GetTouch (0).phase != TouchPhase.Began)
		{
			return;
		}

		touch_pos = Input.GetTouch (0).position;
		touch_vec = Vector2.zero;
		past_touch_pos = touch_pos;
	}
	void TouchMoved()
	{
		if (Input.touchCount != 1)
		{
			return;
		}
		if (Input.GetTouch (0).phase != TouchPhase.Moved)
		{
			return;
		}

		touch_pos = Input.GetTouch (0).position;
		// Adds the step since the last sampled position, so touch_vec is the net movement of the
		// whole gesture.
		touch_vec += (touch_pos - past_touch_pos);

		if (touch_vec.magnitude == 0)
		{
			return;
		}

		past_touch_pos = touch_pos;
	}
	void TouchEnded()
	{
		// A Fire1 release counts as a click only if net movement stayed under touch_offset on both
		// axes, so releasing after dragging the list triggers neither button. The pressed row
		// button is recognised by its GameObject name.
		if (Input.GetButtonUp ("Fire1") && Mathf.Abs(touch_vec.x) < touch_offset && Mathf.Abs(touch_vec.y) < touch_offset)
		{
			if (unit_list != null && EventSystem.current.currentSelectedGameObject != null)
			{
				if(string.Compare("ButtonView", EventSystem.current.currentSelectedGameObject.name) == 0)
				{
					SelectView();
				}
				else if(string.Compare("ButtonMail", EventSystem.current.currentSelectedGameObject.name) == 0)
				{
					SelectMail();
				}
			}
		}
	}

	/// <summary>
	/// Returns early without the global object; otherwise loads the strings for the current
	/// language and sets every header, with the value column header following rank_category.
	/// </summary>
	void updateText()
	{
		if (gl == null)
		{
			return;
		}

		Lang lang = new Lang("language", "rank_" + gl.Language);

		textTitle.text = lang.getString("title");
		textMyRankText.text = lang.getString("my_rank");

		textChannel.text = lang.getString("channel") + gl.ChannelNum;
		// Turns left, e.g. EndTurnNum 100 and TurnNum 40 show 60.
		textRemainingTurn.text = lang.getString("remaining_turn") + (gl.EndTurnNum - gl.TurnNum);

		buttonSorts[0].GetComponentInChildren<Text>().text = lang.getString("value");
		buttonSorts[1].GetComponentInChildren<Text>().text = lang.getString("passenger");
		buttonSorts[2].GetComponentInChildren<Text>().text = lang.getString("cargo");

		textRankText.text = lang.getString("rank");
		textCompanyText.text = lang.getString("company");
		textNicknameText.text = lang.getString("nickname");
		
		if(rank_category == (int)Global.RankCategory.VALUE)
		{
			textValueText.text = lang.getString("value");
		}
		else if(rank_category == (int)Global.RankCategory.PASSENGER)
		{
			textValueText.text = lang.getString("passenger");
		}
		else
		{
			textValueText.text = lang.getString("cargo");
		}

		textRouteText.text = lang.getString("route");
		textPlaneText.text = lang.getString("plane");
		textAllianceText.text = lang.getString("alliance");

		textFinishText.text = lang.getString("finish");
		textStarText.text = lang.getString("startext");

		lang = null;
	}


	/// <summary>
	/// Refreshes tab look, header text and the player's own rank for rank_category; the rows are
	/// filled separately by ResetScrollList and UpdateScrollView.
	/// </summary>
	void updateView()
	{
		total_item_num = gl.RankUserNum [rank_category];

		// All tabs are drawn unselected first, then only the active one gets the pressed sprite
		// and a white icon.
		for (int i=0; i<3; i++)
		{
			buttonSorts[i].image.sprite = spriteTab;
			buttonSorts[i].transform.FindChild("ImageIcon").GetComponent<Image>().color = Color.gray;
		}

		buttonSorts[rank_category].image.sprite = spriteTabDn;

		buttonSorts[rank_category].transform.FindChild("ImageIcon").GetComponent<Image>().color = Color.white;

		updateText();

		// A rank above 30000 is treated as unranked and shown as a dash.
		if (gl.User.my_rank[rank_category] > 30000)
		{
			textMyRank.text = "-";

			textMyRankUpDown.GetComponent<Text>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			textMyRankUpDown.text = string.Empty;

			textMyRankVariation.text = string.Empty;
		}
		else
		{
			textMyRank.text = gl.User.my_rank[rank_category].ToString();
			
			// A change above 30000 gets no arrow and shows New; zero shows a dash with a white
			// arrow colour; otherwise arrow and colour follow the sign and the absolute value is
			// shown.
			if(gl.User.my_rank_change[rank_category] == 0 || gl.User.my_rank_change[rank_category] > 30000)
			{
				textMyRankUpDown.text = string.Empty;
			}
			else if(gl.User.my_rank_change[rank_category] > 0)
			{
				textMyRankUpDown.text = "▲";
				textMyRankUpDown.GetComponent<Text>().color = gl.Green;
				textMyRankVariation.GetComponent<Text>().color = gl.Green;
			}
			else if(gl.User.my_rank_change[rank_category] < 0)
			{
				textMyRankUpDown.text = "▼";
				textMyRankUpDown.GetComponent<Text>().color = gl.Red;
				textMyRankVariation.GetComponent<Text>().color = gl.Red;
			}
			
			if(gl.User.my_rank_change[rank_category] == 0)
			{
				textMyRankVariation.text = "-";
				textMyRankUpDown.GetComponent<Text>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			}
			else if(gl.User.my_rank_change[rank_category] > 30000)
			{
				textMyRankVariation.text = "New";
			}
			else if(gl.User.my_rank_change[rank_category] < 30000)
			{
				textMyRankVariation.text = Mathf.Abs(gl.User.my_rank_change[rank_category]).ToString();
			}
		}
	}

	/// <summary>
	/// Handles a tab press: the pressed button's tag is parsed as the new category, so a
	/// non-numeric tag throws. Header, content size, scroll position and rows are then rebuilt for
	/// it.
	/// </summary>
	public void SortUnit()
	{
		gl.PlaySound_SortingButton();

		rank_category = int.Parse( EventSystem.current.currentSelectedGameObject.tag );

		updateView();
		ResetScrollList();
		UpdateScrollView();
	}

	/// <summary>
	/// Creates the pool of row instances; ResetScrollList parents and places them later. Without a
	/// prefab it returns before is_init_complete is set, so UpdateScrollView stays inert.
	/// </summary>
	void InitScrollList()
	{
		if(prefab_scroll_list == null)
			return;

		for (int i=0; i<max_display_scroll_num;i++)
		{
			GameObject unit = Instantiate (prefab_scroll_list) as GameObject;
			unit.SetActive(true);
			unit_list.Add(unit);
		}

		start_main_idx = 0;
		is_init_complete = true;
	}

	/// <summary>
	/// The row's parent name gives its display position, which is mapped to the rank entry whose
	/// idx equals it; if no entry matches, the position itself is used as the array index.
	/// </summary>
	public void SelectView()
	{
		gl.PlaySound_ClickButton();

		GameObject current = EventSystem.current.currentSelectedGameObject;
		int idx = int.Parse(current.transform.parent.gameObject.name.Replace(prefab_name, string.Empty));
		for (int i=0; i<gl.RankUserNum[rank_category]; i++) if (gl.UserRank [rank_category, i].idx == idx) { idx = i; break; }

		// Slot 1 of the company arrays is the one the reply fills, so the viewed name is stored
		// there first.
		gl.CompanyName[1] = gl.UserRank [rank_category, idx].company_name;

		// Fields are joined with the same backquote-and-space separator that ResponseFromServer
		// splits on.
		string body_string = gl.CompanyName[1] + "` " + gl.UserID + "` " + gl.Passwd;
		// Set before sending so the reply is routed to the company-data parser.
		request_idx = REQUEST.GET_OTHER_COMPANY_DATA;

		RequestToServer ("info/get_other_company_data_1.php", body_string);
	}

	/// <summary>
	/// Finds the row's entry the same way as SelectView, then opens the message composer and passes
	/// it the recipient nickname and "0" through Unity's SendMessage, which calls SetMessageInfo on
	/// the new object's components.
	/// </summary>
	public void SelectMail()
	{
		gl.PlaySound_ClickButton();

		GameObject current = EventSystem.current.currentSelectedGameObject;
		int idx = int.Parse(current.transform.parent.gameObject.name.Replace(prefab_name, string.Empty));
		for (int i=0; i<gl.RankUserNum[rank_category]; i++) if (gl.UserRank [rank_category, i].idx == idx) { idx = i; break; }

		string nick_name = gl.UserRank [rank_category, idx].nick_name;

		GameObject vc_msg = Instantiate(Resources.Load<GameObject>("SubView/Message/SendMessageVC")) as GameObject;
		vc_msg.SendMessage("SetMessageInfo", new string[]{nick_name, "0"});
	}

	/// <summary>
	/// Returns the list to its top: the content height covers every row, e.g. 50 rows at 100 pixels
	/// give 5000, the content goes back to its start position, and the pool is renamed from 0
	/// upward and stacked one spacing apart under the Units child.
	/// </summary>
	void ResetScrollList()
	{
		RectTransform scroll_layer = scrolling_layer.gameObject.GetComponent<RectTransform> ();

		// 컨텐츠 사이즈 재설정
		scroll_layer.sizeDelta =
			new Vector2 (scroll_layer.rect.width, total_item_num * scroll_item_distance);

		scroll_layer.GetComponent<RectTransform> ().localPosition
			= new Vector3 (begin_drag_position.x, begin_drag_position.y, 0.0F);

		Vector3 height = scrolling_layer.GetComponent<RectTransform>().position;
		// start_main_idx must agree with the row names, which restart at 0 below.
		start_main_idx = 0;

		int idx = 0;
		foreach (GameObject unit in unit_list)
		{
			unit.transform.name = prefab_name + (idx).ToString();
			unit.transform.SetParent(scrolling_layer.transform.FindChild("Units").transform);

			RectTransform rtm = unit.GetComponent<RectTransform>();
			rtm.localScale = Vector3.one;
			// Each row first takes the content's world position, then is moved down by its index
			// times the spacing, so row k sits at -k * scroll_item_distance.
			rtm.position = height;

			rtm.localPosition = new Vector3(rtm.localPosition.x, rtm.localPosition.y - idx * scroll_item_distance, 0.0F);

			++idx;
		}
	}
	
	/// <summary>
	/// Refills every pooled row from the rank table for rank_category, using the number in the
	/// row's name as its display position. Rows at or past total_item_num, and entries whose rank
	/// is 30000 or more, are hidden.
	/// </summary>
	public void UpdateScrollView()
	{
		if (!is_init_complete)
		{
			return;
		}

		// 스크롤 리스트의 보여지는 유닛들을 갱신시킨다.
		foreach (GameObject unit in unit_list)
		{
			RankUnit RU = unit.GetComponent<RankUnit> ();

			
			if (gl != null)
			{
				int idx = 0;
				// Stays 0, the first entry, when the loop below finds no idx match.
				int user_index = 0;

				idx = int.Parse (unit.transform.name.Replace (prefab_name, string.Empty));
				if (idx < total_item_num)
				{
					for (int i=0; i<gl.RankUserNum[rank_category]; i++) // This part is to escape the bug that several users don't show their rank.
					{
						if (gl.UserRank [rank_category, i].idx == idx)
						{
							user_index = i;
							break;
						}
					}

					if (gl.UserRank [rank_category, user_index].rank < 30000)
					{
						unit.SetActive (true);
						
						RU.imageCompanyLogo.GetComponent<Image>().sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + gl.UserRank[rank_category, user_index].logo_idx);

						RU.textRank.text = gl.UserRank[rank_category, user_index].rank.ToString();

						// Same rule as the player's own change in updateView: pre_rank minus rank,
						// above 30000 shown as New, positive an upward move.
						int rankChange = gl.UserRank[rank_category, user_index].pre_rank - gl.UserRank[rank_category, user_index].rank;
						
						if(rankChange > 30000 || rankChange == 0)
						{
							RU.textRankUpDown.text = string.Empty;
						}
						else if(rankChange > 0)
						{
							RU.textRankUpDown.text = "▲";
							RU.textRankUpDown.GetComponent<Text>().color = gl.Green;
							RU.textRankVariation.GetComponent<Text>().color = gl.Green;
						}
						else
						{
							RU.textRankUpDown.text = "▼";
							RU.textRankUpDown.GetComponent<Text>().color = gl.Red;
							RU.textRankVariation.GetComponent<Text>().color = gl.Red;
						}
						
						if(rankChange > 30000)
						{
							RU.textRankVariation.text = "New";
						}
						else if(rankChange != 0)
						{
							RU.textRankVariation.text = Mathf.Abs(rankChange).ToString();
						}
						else
						{
							RU.textRankVariation.text = "-";
							RU.textRankVariation.GetComponent<Text>().color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
						}

						// A star count of zero or less shows a dash.
						if(gl.UserRank[rank_category, user_index].star <= 0)
						{
							RU.textStarPoint.text = "-";
						}
						else
						{
							RU.textStarPoint.text = gl.UserRank[rank_category, user_index].star.ToString();
						}

						// The alliance logo is shown only when the alliance id resolves to an
						// array index.
						if (gl.getAllianceArrayIndex (gl.UserRank [rank_category, user_index].alliance_id) > -1)
						{
							RU.imageAlliance.gameObject.SetActive (true);
							RU.imageAlliance.GetComponent<Image> ().sprite =
								Resources.Load<Sprite> ("Sprite/Logo/logo_alliance_" + gl.Alliance [gl.getAllianceArrayIndex (gl.UserRank [rank_category, user_index].alliance_id)].logo_idx);
						}
						else
							RU.imageAlliance.gameObject.SetActive (false);

						RU.textCompanyName.text = gl.UserRank [rank_category, user_index].company_name;
					
						RU.textNickname.text = gl.UserRank [rank_category, user_index].nick_name;
						
						// Company value uses Currency.currencyL, while passenger and cargo counts
						// use Currency.currency.
						if(rank_category == (int)Global.RankCategory.VALUE)
						{
							RU.textValue.text = Currency.currencyL(gl.UserRank[rank_category, user_index].value);
						}
						else
						{
							RU.textValue.text = Currency.currency(gl.UserRank[rank_category, user_index].value);
						}
						
						RU.textRoute.text = gl.UserRank[rank_category, user_index].route_num.ToString();
						RU.textPlane.text = gl.UserRank[rank_category, user_index].plane_num.ToString();

						// The player's own row is recognised by rank, drawn green and has its view
						// and mail buttons hidden; other rows show them again because rows are
						// reused.
						if (gl.UserRank[rank_category, user_index].rank == gl.User.my_rank[rank_category])
						{
							RU.GetComponent<Image>().sprite = spriteGreen;

							RU.buttonView.gameObject.SetActive(false);
							RU.buttonMail.gameObject.SetActive(false);
						}
						else
						{
							RU.GetComponent<Image>().sprite = spriteGray;

							RU.buttonView.gameObject.SetActive(true);
							RU.buttonMail.gameObject.SetActive(true);
						}


					}
					else
					{
						unit.SetActive(false);
					}
				}
				else
				{
					unit.SetActive(false);
				}
			}
		}
	}

	/// <summary>
	/// Recycles one row: the row at list position first_idx is placed one spacing past the row at
	/// last_idx, renamed 16 positions further in the same direction, and moved to the matching end
	/// of unit_list so the list stays ordered by position; equal indices do nothing. Example: with
	/// rows 0..15, (0, 15) puts row 0 below row 15 as 16, and (15, 0) does the reverse.
	/// </summary>
	void UpdateScrollList(int first_idx, int last_idx)
	{
		int dir = 0;
		if (first_idx < last_idx)
		{
			dir = 1;
		}
		else if (first_idx > last_idx)
		{
			dir = -1;
		}
		else
		{
			return;
		}

		Vector3 last_pos =
			unit_list [last_idx].GetComponent<RectTransform> ().localPosition;

		unit_list [first_idx].GetComponent<RectTransform> ().localPosition = new Vector3 (last_pos.x, last_pos.y - (dir * scroll_item_distance), 0.0F);

		string name = unit_list [first_idx].transform.name;
		int first_idx_num = int.Parse(name.Replace (prefab_name, string.Empty));
		int index = first_idx_num + dir * max_display_scroll_num;
		unit_list [first_idx].transform.name = prefab_name + index.ToString();

		GameObject unit = unit_list[first_idx];
		unit_list.RemoveAt(first_idx);
		if (first_idx < last_idx)
		{
			unit_list.Add(unit);
		}
		else
		{
			unit_list.Insert(0, unit);
		}
	
		// All rows are refilled after each single move, not only the recycled one.
		UpdateScrollView();
	}

	/// <summary>
	/// Called as the content moves; temp is the content's y plus begin_drag_position.y, in row
	/// spacings. With begin y 0 and spacing 100, a content y of 350 gives temp 3.5.
	/// </summary>
	public void scrollViewDidScroll()
	{
		// Guards the division below.
		if (scroll_item_distance == 0)
		{
			return;
		}

		Vector3 dif = scrolling_layer.GetComponent<RectTransform>().localPosition;
		float temp = (begin_drag_position.y + dif.y) / scroll_item_distance;
		
		// Forward recycling runs only while rows remain past the pool and the offset is more than
		// one row beyond the top row. Start 0 with temp 3.5 recycles three times, giving rows
		// 3..18 and start 3; the loop stops early once the pool reaches the last row.
		if (start_main_idx + max_display_scroll_num < total_item_num 
		    && temp > start_main_idx + 1)
		{
			int skip_num = (int)temp - start_main_idx;
			for (int i=0; i<skip_num; i++)
			{
				UpdateScrollList (0, 15);
				// The top row's name is the new start position after each move.
				start_main_idx = int.Parse (unit_list [0].transform.name.Replace (prefab_name, string.Empty));
			
				if (start_main_idx + max_display_scroll_num >= total_item_num)
				{
					break;
				}
			}
		}
		else if (start_main_idx > 0 && temp < start_main_idx)
		{
			// Backward case, when the offset is above the top row: start 3 with temp 1.2 recycles
			// twice back to start 1, stopping at 0.
			int skip_num = start_main_idx-(int)temp;
			for (int i=0; i<skip_num; i++)
			{
				UpdateScrollList (15, 0);
				start_main_idx = int.Parse (unit_list [0].transform.name.Replace (prefab_name, string.Empty));
				
				if (start_main_idx <= 0)
				{
					break;
				}
			}
		}
	}

	/// <summary>
	/// Destroys the parent object, which removes the whole rank view, then clears the open flag and
	/// resumes the music.
	/// </summary>
	public void CloseRank()
	{
		StopCoroutine("Init");

		gl.PlaySound_ClosingPage();

		GameObject vc = transform.parent.gameObject;
		Destroy(vc);

		gl.rankvc_opened = false;

		gl.PlayMusic();

	}

	/// <summary>
	/// The reply is split on backquote-and-space and accepted only if its last token is
	/// get_other_company_data_ok; fields are then read in a fixed order with the cursor i, so this
	/// order must match the server's. A token that is not a number makes Parse throw, and nothing
	/// here catches it.
	/// </summary>
	protected override void ResponseFromServer(string content)
	{
		switch (request_idx)
		{
		case REQUEST.GET_OTHER_COMPANY_DATA:
		{
			int i = 0;
			
			string[] value_table = Regex.Split(content, "` ");
				
			if (value_table[value_table.Length - 1].Equals ("get_other_company_data_ok"))
			{
				// 24 tokens come before the route count: six company fields, eight colours, six
				// name values, the service level and three totals.
				gl.UserIDNum[1] = int.Parse (value_table[i++]);
				gl.CompanyValue[1] = long.Parse(value_table[i++]);
				gl.OtherUser.level = int.Parse (value_table[i++]);
				gl.OtherUser.rank = int.Parse (value_table[i++]);
				gl.CompanyLogoIndex[1] = int.Parse (value_table[i++]);
				gl.MainCity[1] = int.Parse (value_table[i++]);
				
				int temp_color;
				for(int j=0; j<8; j++)
				{
					// Each colour packs three 8-bit channels, lowest byte first: 1193046
					// (0x123456) gives 86, 52 and 18.
					temp_color = int.Parse(value_table[i++]);
					gl.CompanyPlaneColor[1, j, 0] = temp_color % 256;
					gl.CompanyPlaneColor[1, j, 1] = (temp_color / 256) % 256;
					gl.CompanyPlaneColor[1, j, 2] = (temp_color / 65536) % 256;
				}
				
				for(int j=0; j<6; j++)
				{
					// Invariant culture, so a dot decimal separator parses whatever the device
					// locale.
					gl.NameValue[1, j] = float.Parse (value_table[i++], CultureInfo.InvariantCulture);
				}
				gl.ServiceLevel[1] = float.Parse (value_table[i++], CultureInfo.InvariantCulture);
				
				gl.OtherUser.route_num = int.Parse (value_table[i++]);
				gl.OtherUser.passenger_num = int.Parse (value_table[i++]);
				gl.OtherUser.cargo_ton = int.Parse (value_table[i++]);
				
				// All 4000 route slots are cleared before the count is read, so slots past the new
				// count stay empty. An out-of-range count shows the error box and stops, with
				// fields parsed so far already written.
				for(int j=0; j<4000; j++)
				{
					gl.Route[1,j].idx = 0;
				}
				int route_num = int.Parse(value_table[i++]);
				if (route_num < 0 || route_num > 4000)
				{
					ShowOtherCompanyDataError(content);
					return;
				}
				gl.RouteNum[1] = route_num;
				// Each route consumes 70 tokens: 4 ids, 2 city-airport pairs, 5 plane indexes, the
				// current fares, schedule, cabin and meal, the same six for RoutePre, 3 service
				// values, 3 class occupancies and 13 each of occupancy, passenger and profit.
				for(int j=0; j<gl.RouteNum[1]; j++)
				{
					gl.Route[1,j].idx = int.Parse(value_table[i++]);
					gl.Route[1,j].classify = int.Parse (value_table[i++]);
					gl.Route[1,j].cs = int.Parse (value_table[i++]);
					gl.Route[1,j].stop_over = int.Parse (value_table[i++]);
					
					for(int k=0; k<2; k++)
					{
						gl.Route[1,j].city[k] = int.Parse (value_table[i++]);
						gl.Route[1,j].airport[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<5; k++)
					{
						gl.Route[1,j].plane_idx[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<3; k++)
					{
						gl.Route[1,j].fare[k] = int.Parse (value_table[i++]);
					}
					
					gl.Route[1,j].schedule = int.Parse (value_table[i++]);
					gl.Route[1,j].cabin_service = int.Parse (value_table[i++]);
					gl.Route[1,j].meal = long.Parse (value_table[i++]);
					
					for(int k=0; k<3; k++)
					{
						gl.RoutePre[1, j].fare[k] = int.Parse (value_table[i++]);
					}
					
					gl.RoutePre[1, j].schedule = int.Parse (value_table[i++]);
					gl.RoutePre[1, j].cabin_service = int.Parse (value_table[i++]);
					gl.RoutePre[1, j].meal = long.Parse (value_table[i++]);
					
					gl.Route[1,j].service_cost = int.Parse (value_table[i++]);
					gl.Route[1,j].service_level = int.Parse (value_table[i++]);
					gl.Route[1,j].satisfaction = int.Parse (value_table[i++]);
					
					for(int k=0; k<3; k++)
					{
						gl.Route[1,j].occupancy_class[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<13; k++)
					{
						gl.Route[1,j].occupancy[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<13; k++)
					{
						gl.Route[1,j].passenger[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<13; k++)
					{
						gl.Route[1,j].profit[k] = int.Parse (value_table[i++]);
					}
				}

				
				// Plane slots are reset to idx 0 and route_idx -1 before reading; the count must
				// lie in 0..6000.
				for(int j=0; j<6000; j++)
				{
					gl.Plane[1,j].idx = 0;
					gl.Plane[1,j].route_idx = -1;
				}
				int plane_num = int.Parse(value_table[i++]);
				if (plane_num < 0 || plane_num > 6000)
				{
					ShowOtherCompanyDataError(content);
					return;
				}
				gl.PlaneNum[1] = plane_num;
				// Each plane consumes 21 tokens: 11 scalar fields, three 3-value seat arrays and
				// its route index.
				for(int j=0; j<gl.PlaneNum[1]; j++)
				{
					gl.Plane[1,j].idx = int.Parse(value_table[i++]);
					gl.Plane[1,j].model = int.Parse(value_table[i++]);
					gl.Plane[1,j].order_status = int.Parse(value_table[i++]);
					gl.Plane[1,j].value = int.Parse(value_table[i++]);
					gl.Plane[1,j].lifetime_left = int.Parse(value_table[i++]);
					gl.Plane[1,j].satisfaction = int.Parse (value_table[i++]);
					gl.Plane[1,j].engine = int.Parse (value_table[i++]);
					gl.Plane[1,j].coating = int.Parse (value_table[i++]);
					gl.Plane[1,j].speed = float.Parse (value_table[i++], CultureInfo.InvariantCulture);
					gl.Plane[1,j].flight_range = int.Parse(value_table[i++]);
					gl.Plane[1,j].fuel_efficiency = float.Parse (value_table[i++], CultureInfo.InvariantCulture);
					for(int k=0; k<3; k++)
					{
						gl.Plane[1,j].seat_num[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<3; k++)
					{
						gl.Plane[1,j].seat_pitch[k] = int.Parse (value_table[i++]);
					}
					for(int k=0; k<3; k++)
					{
						gl.Plane[1,j].seat_classify[k] = int.Parse (value_table[i++]);
					}
					gl.Plane[1,j].route_idx = int.Parse(value_table[i++]);
				}

				// The 487 promotion slots are cleared, then the reply lists only set ones as
				// index-value pairs; an index outside 0..486 shows the error box and stops.
				for(int j=0; j<487; j++)
				{
					gl.OtherUserPromotion[j] = 0;
				}
				int promotion_num = int.Parse(value_table[i++]);
				for(int j=0; j<promotion_num; j++)
				{
					int promotion_idx = int.Parse(value_table[i++]);
					if (promotion_idx < 0 || promotion_idx >= 487)
					{
						ShowOtherCompanyDataError(content);
						return;
					}
					gl.OtherUserPromotion[promotion_idx] = int.Parse(value_table[i++]);
				}
				
				gl.OtherUser.is_mna_user = false;
				
				CloseRankWithChangeCompany ();
				
			}
			else
			{
				// A reply not ending with the ok token is shown raw, in brackets, in error message
				// 15.
				gl.MessageAdd = string.Format ("[{0}]", content);
				showMessageBox (MainProcess.MessageType.ERROR, 15);
			}
		}
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Shows the raw reply in the same error box as the not-ok branch.
	/// </summary>
	private void ShowOtherCompanyDataError(string content)
	{
		gl.MessageAdd = string.Format ("[{0}]", content);
		showMessageBox (MainProcess.MessageType.ERROR, 15);
	}

	/// <summary>
	/// Runs after another company's data is loaded: enables the change-company button, calls its
	/// touch handler when CompanyIndex is 1, shows message 70 and closes the view.
	/// </summary>
	void CloseRankWithChangeCompany()
	{
		SceneLoader.MainButtonMgr.button_change_company.gameObject.SetActive(true);
		if(gl != null)
		{
			if(gl.CompanyIndex == 1)
				SceneLoader.MainButtonMgr.OnTouchChangeCompany();

			showMessageBox (MainProcess.MessageType.BASIC, 70);
		}
		
		CloseRank ();
	}
}
