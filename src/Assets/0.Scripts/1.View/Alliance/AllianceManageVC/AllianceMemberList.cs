/*
 * Shows one alliance's name, logo and open-join setting above its member list, and offers a join
 * button when the user may join. Start fills the localized labels and the header. RequestToServer
 * refreshes the members through the scroll view, and OnTouchJoin opens the join view with a link
 * back to this one.
 */
using UnityEngine;
using UnityEngine.UI;

using TextList = Etc.Classes.TableData.TextList;
using Lang = Etc.Classes.Lang.Lang;

public class AllianceMemberList : BaseObject
{
	public Image alliance_logo;
	public Button button_join;
	public Text alliance_name;
	public Text text_join;
	public Text is_option_enable;
	public AllianceMemberListScrollView scroll_view;

	/// <summary>
	/// Label backgrounds, resized to fit the language_label entry at the same index.
	/// </summary>
	public RectTransform[] language_rect; //allianceJoin.unity
	public Text[] language_label;
	void Start()
	{
		UpdateText();
		UpdateView();
	}

	void UpdateText()
	{ // allianceJoin.unity
		if (gl == null)
			return;
		// Strings come from the language table named alliance_ plus the current language.
		Lang lang = new Lang( "language", string.Format("alliance_{0}",gl.Language) );
		language_label[0].text = lang.getString( "company" );
		language_label[1].text = lang.getString( "nickname" );
		language_label[2].text = lang.getString( "rank" );
		language_label[3].text = lang.getString( "value" );
		language_label[4].text = lang.getString( "passenger" );
		language_label[5].text = lang.getString( "cargo" );
		language_label[6].text = lang.getString( "allowtoopen" );;
		language_label[7].text = lang.getString( "join" );

		// Each background gets its label's preferred width plus 20, clamped to 180: a 120-wide
		// label gives 140, and a 200-wide one gives 180.
		for(int i=0; i<language_rect.Length; i++) { //allianceJoin.unity
			language_rect[i].sizeDelta = new Vector2 (
				Mathf.Clamp( language_label[i].preferredWidth+20, 0, 180 ),
				language_rect[i].rect.height);
		}
	}

	public void UpdateView()
	{
		if (gl == null)
			return;

		int arrayIdx = gl.getAllianceArrayIndex ( gl.AllianceIdx );

		// An index of -1 means the alliance is no longer in gl.Alliance, so joining is hidden and
		// placeholders are shown instead.
		if ( arrayIdx == -1 ) {
			button_join.gameObject.SetActive( false );
			text_join.gameObject.SetActive( false );

			alliance_name.text = "Already Destroyed Alliance!!!";
			is_option_enable.text = "???";

			return;
		}

		int logo_idx = gl.Alliance[arrayIdx].logo_idx;
		alliance_logo.sprite = Resources.Load<Sprite>(string.Format("Sprite/Logo/logo_alliance_{0}", logo_idx) );

		alliance_name.text = gl.Alliance[arrayIdx].name;
		if (gl.Alliance [arrayIdx].option [0] == 1) {
			is_option_enable.text = "Yes";
		} else {
			is_option_enable.text = "No";
		}

		// Join is hidden for users already in an alliance, and for users ranked 10 or better while
		// the channel has over 80 users; everyone else sees it.
		if(gl.User.alliance_id != 0)
		{
			button_join.gameObject.SetActive( false );
			text_join.gameObject.SetActive( false );
		}
		else if( gl.User.my_rank[0] <= 10 && gl.ChannelUserNum > 80 )
		{
			button_join.gameObject.SetActive( false );
			text_join.gameObject.SetActive( false );
		}
		else
		{
			button_join.gameObject.SetActive( true );
			text_join.gameObject.SetActive( true );
		}
	}

	public void RequestToServer()
	{
		scroll_view.requestAllianceMemberData();
	}

	//멤버가입
	public void OnTouchJoin()
	{
		//	Sound Play
		if (gl != null)
			gl.PlaySound_OpeningSubMenu();

		// The join view gets a reference back to this list.
		GameObject obj = Instantiate( Resources.Load<GameObject>("SubView/Alliance/AllianceJoinVC") ) as GameObject;
		AllianceJoin sm = obj.GetComponent<AllianceJoin>();
		sm.allianceMemberList = this;
	}

	//	돌아가기
	public void OnTouchBack()
	{
		//	Sound Play
		if (gl != null)
			gl.PlaySound_ClosingPage();

		Destroy( gameObject );
	}
}
