/*
 * Runs an in-game mailbox with two top tabs (messages and alliance) and two sub tabs (received and
 * sent). Each of the four combinations has its own data list, a pool of ten reused row objects,
 * and a scroll layer. Received rows come from the server: RequestMessageData sends a request and
 * ResponseFromServer parses the reply. Sent rows live only on the device, in two text files under
 * persistentDataPath that are rewritten and then read back after every change. The first good
 * reply builds the row pools. Later refreshes reset the scroll indices and redraw. Row buttons
 * work out their data row from the row object's name and store it in selected_message; most
 * actions then wait for a confirmation box, and closeMessageYes acts on that box's number.
 */
using UnityEngine;
using System;
using System.IO;
using System.Text.RegularExpressions;

public class MessageVC : NetworkObject
{
	/* define ==============================================================================*/
	private const int total_snd_message_obj_num = 10;
	private const int total_rcv_message_obj_num = 10;
	private const int total_snd_alliance_obj_num = 10;
	private const int total_rcv_alliance_obj_num = 10;

	/// <summary>
	/// Seconds per unit. TimeToMessage compares a message's age in total seconds against MINUTE,
	/// HOUR and multiples of DAY to pick the label format.
	/// </summary>
	private const int SECOND = 1;
	private const int MINUTE = 60;
	private const int HOUR = 3600;
	private const int DAY = 86400;

	/// <summary>
	/// Tags the request last sent. Every reply arrives through the single ResponseFromServer
	/// callback, which branches on this tag to know how to parse it, so the tag must be set before
	/// each RequestToServer call.
	/// </summary>
	private enum REQUEST : int { GET_MESSAGE=0, REMOVE_MESSAGE, REMOVE_MESSAGE_ALL, REPORT_MESSAGE, 
		APPROVE_ALLIANCE_MEMBER, DENY_ALLIANCE_MEMBER, ACCEPT_CODESHARE, DENY_CODESHARE, ACCEPT_CODESHARE_RECEIVE };

	private Etc.Classes.Lang.Lang lang_mgr = null;

	/* variable ==============================================================================*/
	/* for info */
	private System.Collections.Generic.List<rcv_message_unit> rcv_message_list = null;
	private System.Collections.Generic.List<snd_message_unit> snd_message_list = null;

	private System.Collections.Generic.List<rcv_alliance_unit> rcv_alliance_list = null;
	private System.Collections.Generic.List<snd_alliance_unit> snd_alliance_list = null;

	/// <summary>
	/// Pools of instantiated row objects, ten each. The two alliance pools are created only when
	/// the user has an alliance, which is why initScrollList stops before building them otherwise.
	/// </summary>
	private System.Collections.Generic.List<GameObject> rcv_message_obj_list = null;
	private System.Collections.Generic.List<GameObject> snd_message_obj_list = null;

	private System.Collections.Generic.List<GameObject> rcv_alliance_obj_list = null;
	private System.Collections.Generic.List<GameObject> snd_alliance_obj_list = null;

	/// <summary>
	/// Scratch lists that writeSendMessage and writeSendAlliance fill with the new entry first and
	/// the existing entries after it, so the newest sent item comes first in the file.
	/// </summary>
	private System.Collections.Generic.List<snd_message_unit> write_message_list = null;
	private System.Collections.Generic.List<snd_alliance_unit> write_alliance_list = null;

	/// <summary>
	/// Files under persistentDataPath that keep sent items between sessions; the server is never
	/// asked for sent items.
	/// </summary>
	private string snd_message_fileName = "ato2_send_message.txt";
	private string snd_alliance_fileName = "ato2_send_alliance.txt";
	
	/// <summary>
	/// Every pooled row is renamed to prefix plus its data index. drawScrollList and all the row
	/// button handlers recover the index by stripping the prefix and parsing the number that is
	/// left.
	/// </summary>
	private string rcv_message_pref_name = "rcv_message_";		
	private string snd_message_pref_name = "snd_message_";		
	private string rcv_alliance_pref_name = "rcv_alliance_";		
	private string snd_alliance_pref_name = "snd_alliance_";		

	/// <summary>
	/// Data index of the first row bound to the pool. Scrolling moves it by one per reused slot;
	/// tab changes and refreshes set it back to zero.
	/// </summary>
	private int rcv_message_start_main_idx=0;
	private int snd_message_start_main_idx=0;
	private int rcv_alliance_start_main_idx=0;
	private int snd_alliance_start_main_idx=0;

	/// <summary>
	/// Height of the visible viewport, read from the scroll layer's parent in initScrollList.
	/// scrollViewDidScroll adds it to the scroll offset to find the bottom edge of what is shown.
	/// </summary>
	private float rcv_message_scroll_view_height=0;
	private float snd_message_scroll_view_height=0;
	private float rcv_alliance_scroll_view_height=0;
	private float snd_alliance_scroll_view_height=0;

	public Transform panel_rcv_message = null;
	public Transform panel_snd_message = null;
	public Transform panel_rcv_alliance = null;
	public Transform panel_snd_alliance = null;

	/// <summary>
	/// Content layers whose localPosition.y is the scroll offset. Their height is set to item count
	/// times row height, so the scroll rect covers every row even though only ten objects exist.
	/// </summary>
	public RectTransform rcv_message_scrollLayer=null;
	public RectTransform snd_message_scrollLayer=null;
	public RectTransform rcv_alliance_scrollLayer=null;
	public RectTransform snd_alliance_scrollLayer=null;

	/// <summary>
	/// Pull-to-refresh parts: the rect whose height sets how far the user must pull, an arrow image
	/// that stretches and flips, and a hint label.
	/// </summary>
	public RectTransform rcv_message_update_rect=null;
	public RectTransform snd_message_update_rect=null;
	public RectTransform rcv_alliance_update_rect=null;
	public RectTransform snd_alliance_update_rect=null;

	public UnityEngine.UI.Image rcv_message_update_image=null;
	public UnityEngine.UI.Image snd_message_update_image=null;
	public UnityEngine.UI.Image rcv_alliance_update_image=null;
	public UnityEngine.UI.Image snd_alliance_update_image=null;

	public UnityEngine.UI.Text rcv_message_update_text = null;
	public UnityEngine.UI.Text snd_message_update_text = null;
	public UnityEngine.UI.Text rcv_alliance_update_text = null;
	public UnityEngine.UI.Text snd_alliance_update_text = null;

	public GameObject pref_rcv_message_item = null;
	public GameObject pref_snd_message_item = null;
	public GameObject pref_rcv_alliance_item = null;
	public GameObject pref_snd_alliance_item = null;

	/// <summary>
	/// Taken from the row prefabs. Their sizeDelta.y is the row height used by every layout and
	/// scroll calculation.
	/// </summary>
	private RectTransform rt_rcv_message=null;
	private RectTransform rt_snd_message=null;
	private RectTransform rt_rcv_alliance=null;
	private RectTransform rt_snd_alliance=null;

	private int rcv_message_item_num=0;
	private int snd_message_item_num=0;
	private int rcv_alliance_item_num=0;
	private int snd_alliance_item_num=0;

	/* for view */
	public UnityEngine.UI.Button rcv_Tab = null;
	public UnityEngine.UI.Button snd_Tab = null;
			
	public UnityEngine.UI.Button message_Tab = null;
	public UnityEngine.UI.Button alliance_Tab = null;

	public UnityEngine.UI.Image messageNewMark = null;
	public UnityEngine.UI.Image allianceNewMark = null;

	/// <summary>
	/// Full button panel size, taken from a received-alliance row. Each bind restores it, because
	/// some codeshare states shrink the panel to one third or two thirds of this width.
	/// </summary>
	private Vector2 codeshareBtn_panel_size;

	public UnityEngine.UI.Text messageMessageTab = null;
	public UnityEngine.UI.Text messageAllianceTab = null;

	public UnityEngine.UI.Text messageNoRcvMessage = null;
	public UnityEngine.UI.Text messageNoSndMessage = null;
	public UnityEngine.UI.Text messageNoRcvAlliance = null;
	public UnityEngine.UI.Text messageNoSndAlliance = null;

	public Sprite[] tabImages = null;					
	public Sprite[] msgTabImages = null;

	public RectTransform msgTabPanel = null;
					
	/* value */
	private int now_tab=-1;
	private int msg_tab=-1;
	/// <summary>
	/// Data index of the row that the last row button acted on. Confirmation handlers and server
	/// replies read the lists at this index, so it must still point to the same row when the reply
	/// arrives.
	/// </summary>
	private int selected_message=0;
	/// <summary>
	/// True when the nickname is "admin". It changes the GET_MESSAGE reply layout, which gains a
	/// user id and an in-app count per row, and adds server and channel details to the sender
	/// label.
	/// </summary>
	private bool is_admin=false;
	private string to_nickname;
	private string message;
	/// <summary>
	/// isInit marks that the pools exist. isUpdate is set once the pull passes the refresh
	/// threshold. isUpdating marks a refresh in progress, so the next GET_MESSAGE reply redraws the
	/// lists instead of building them.
	/// </summary>
	private bool isInit = false;
	private bool isUpdate = false;
	private bool isUpdating = false;

	/* network */
	private REQUEST request_idx;
	/// <summary>
	/// Reference time for the relative time labels. It is rebuilt from gl.CurrentTime / 100, which
	/// drops the seconds so it matches the minute-precision times in the reply.
	/// </summary>
	private DateTime serverDateTime = new DateTime();

	//Message scroll area touch control
	private Vector2 before_vec;
	private Vector2 after_vec;
	
	private bool pressed = false;
	private float temps = 0;
	private bool click = false;
	private float distance = 0;
	private bool longClickDone = false;
	
	private bool stationary = false;
    /* function ============================================================================*/
	protected override void Awake( )
	{
		base.Awake();
	}

	/// <summary>
	/// Order matters. The admin flag must be set before the first reply is parsed. The alliance
	/// reset must come before initView and initData, which hide the alliance tab and skip the
	/// alliance pools when alliance_id is zero or less. initData sends the request whose reply
	/// builds the pools.
	/// </summary>
	void Start()
	{
		if(string.Compare( gl.Nickname, "admin" ) == 0)
			is_admin = true;
		else
			is_admin = false;
			
		// On the title and logo scenes the alliance id is forced to zero, so the mailbox opens
		// there without the alliance tab or alliance pools.
		if(UnityEngine.Application.loadedLevelName.Equals("Title") ||
			UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
		{
			gl.User.alliance_id = 0;
		}

		initView();
		initData();
		// Turned back on in OnTouchClose. Update ignores any frame with more than one touch
		// anyway.
		UnityEngine.Input.multiTouchEnabled = false;
	}
	/// <summary>
	/// Detects a long press on a message text to copy it. A press starts only on a Began touch
	/// while the selected object is named "Text_message". It is cancelled once the finger is 10 or
	/// more pixels from where it started, and it fires after 0.5 s. Example: a touch held still for
	/// 0.6 s calls OnCopyMessage once, then pressed is cleared so it does not fire again until a
	/// new touch begins.
	/// </summary>
	void Update()
	{
		// With no touches, pressed is cleared so the next touch can start a new press.
		if (Input.touchCount <= 0)
		{
			pressed = false;
			return;
		}

		// Frames with two or more touches are skipped and leave the press state as it is.
		if (Input.touchCount > 1)
		{
			return;
		}
		else
		{
			if (!pressed)
			{
				if (Input.GetTouch(0).phase == TouchPhase.Began)
			    {
			    	// OnCopyMessage later reads the same selected object and uses its parent's
			    	// name to find the row, so a press may only start on the message text itself.
			    	if(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject == null)
			    		return;
			    	if(!UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.name.Equals("Text_message")) 
			    		return;

			        before_vec = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
					after_vec = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
			        distance = 0;
			         
			        temps = Time.time;
			        pressed = true;
			    }
			}
			if (pressed)
			{
				if(Input.GetTouch(0).phase == TouchPhase.Stationary || Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					after_vec = new Vector2(Input.GetTouch(0).position.x, Input.GetTouch(0).position.y);
					// Distance is measured from the starting point, not from the last frame, so
					// slow drift also adds up. Example: 12 pixels of total movement cancels the
					// press.
					distance = Vector2.Distance(before_vec, after_vec);
				}
			}
		}
		
		if(pressed && distance >= 10) //움직이지 말라는 뜻 ㅡㅡ
		{
			pressed = false;
		}

		if(pressed && (Time.time - temps > 0.5f))
		{
			Debug.Log("LONG!!!!!");
			OnCopyMessage();
			pressed = false;
		}
	}

	void initView()
	{
		if(gl == null)
			return;

		// The language table name is "messagevc_" plus the current language, so each language
		// needs its own table with these keys.
		lang_mgr = new Etc.Classes.Lang.Lang("language", "messagevc_" + gl.Language.ToString());

		messageMessageTab.text = lang_mgr.getString("messagetab");
		messageAllianceTab.text = lang_mgr.getString("alliancetab");

		messageNoRcvMessage.text = lang_mgr.getString("nomessage");
		messageNoSndMessage.text = lang_mgr.getString("nomessage");
		messageNoRcvAlliance.text = lang_mgr.getString("nomessage");
		messageNoSndAlliance.text = lang_mgr.getString("nomessage");

		rcv_message_update_text.text = lang_mgr.getString("pullrefresh");
		snd_message_update_text.text = lang_mgr.getString("pullrefresh");
		rcv_alliance_update_text.text = lang_mgr.getString("pullrefresh");
		snd_alliance_update_text.text = lang_mgr.getString("pullrefresh");

		// The new-mail dots stay visible only while the global flags are set. updateScrollList and
		// selectTab clear those flags once the received lists are seen.
		if (!gl.IsNewMail)
		{
			messageNewMark.enabled = false;
		}
		if (!gl.IsNewAllianceMail)
		{
			allianceNewMark.enabled = false;
		}

		// Without an alliance, the tab panel is cut to half its width and the alliance tab is
		// hidden. initScrollList checks activeSelf on that tab before it opens the alliance tab.
		if(gl.User.alliance_id <= 0)
		{
			msgTabPanel.sizeDelta = new Vector2(msgTabPanel.sizeDelta.x / 2.0f, msgTabPanel.sizeDelta.y);
			alliance_Tab.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Creates the received and sent data lists always, but the alliance pools only with an
	/// alliance. It then sends the first request; the pools are built later, when its reply
	/// arrives.
	/// </summary>
	void initData()
	{
		if(gl == null)
			return;
			
		rcv_message_obj_list = new System.Collections.Generic.List<GameObject>();
		snd_message_obj_list = new System.Collections.Generic.List<GameObject>();

		rcv_message_list = new System.Collections.Generic.List<rcv_message_unit>();
		snd_message_list = new System.Collections.Generic.List<snd_message_unit>();

		rcv_alliance_list = new System.Collections.Generic.List<rcv_alliance_unit>();
		snd_alliance_list = new System.Collections.Generic.List<snd_alliance_unit>();

		if(gl.User.alliance_id > 0)
		{
			rcv_alliance_obj_list = new System.Collections.Generic.List<GameObject>();
			snd_alliance_obj_list = new System.Collections.Generic.List<GameObject>();
		}

		RequestMessageData();
	}
				
	/// <summary>
	/// Runs once, after the first good GET_MESSAGE reply, because the content height depends on the
	/// counts from that reply. For each list it resets the start index, reads the viewport height,
	/// sets the content height, and creates ten rows. Example: 25 received messages with rows 80
	/// high give content 2000 high. The rows are placed by the selectMessageTab call at the end.
	/// </summary>
	void initScrollList()
	{
		//message
		rcv_message_start_main_idx = 0;			
		rcv_message_scroll_view_height = rcv_message_scrollLayer.transform.parent.GetComponent<RectTransform>().rect.height;
		
		rt_rcv_message = pref_rcv_message_item.GetComponent<RectTransform>();
		rcv_message_scrollLayer.sizeDelta = new Vector2(rcv_message_scrollLayer.sizeDelta.x, rt_rcv_message.sizeDelta.y * rcv_message_item_num);
		for(int i=0; i<total_rcv_message_obj_num; i++)
		{
			GameObject new_obj = UnityEngine.Object.Instantiate(pref_rcv_message_item) as GameObject;
			// Row buttons get handlers that take no arguments. Each handler finds its row through
			// the EventSystem's current selection.
			ReceiveMessageItem itemControl = new_obj.GetComponent<ReceiveMessageItem>();
			itemControl.replyBtn.onClick.AddListener(OnReplyMessage);
			itemControl.removeBtn.onClick.AddListener(OnRemoveMessage);
			itemControl.reportBtn.onClick.AddListener(OnReportMessage);
			
			new_obj.transform.SetParent(rcv_message_scrollLayer.transform);
			new_obj.transform.localScale = UnityEngine.Vector3.one;
			rcv_message_obj_list.Add(new_obj);
		}

		snd_message_start_main_idx = 0;			
		snd_message_scroll_view_height = snd_message_scrollLayer.transform.parent.GetComponent<RectTransform>().rect.height;
		
		rt_snd_message = pref_snd_message_item.GetComponent<RectTransform>();
		snd_message_scrollLayer.sizeDelta = new Vector2(snd_message_scrollLayer.sizeDelta.x, rt_snd_message.sizeDelta.y * snd_message_item_num);
		for(int i=0; i<total_snd_message_obj_num; i++)
		{
			GameObject new_obj = UnityEngine.Object.Instantiate(pref_snd_message_item) as GameObject;
			SendMessageItem itemControl = new_obj.GetComponent<SendMessageItem>();
			itemControl.replyBtn.onClick.AddListener(OnReplyMessage);
			itemControl.removeBtn.onClick.AddListener(OnRemoveMessage);
			
			new_obj.transform.SetParent(snd_message_scrollLayer.transform);
			new_obj.transform.localScale = UnityEngine.Vector3.one;
			snd_message_obj_list.Add(new_obj);
		}

		// Without an alliance the alliance pools and heights are never set up, so the method stops
		// here and shows the messages tab.
		if(gl.User.alliance_id <= 0)
		{
			selectMessageTab( 0 );
			return;
		}

		//alliance
		rcv_alliance_start_main_idx = 0;			
		rcv_alliance_scroll_view_height = rcv_alliance_scrollLayer.transform.parent.GetComponent<RectTransform>().rect.height;
		
		rt_rcv_alliance = pref_rcv_alliance_item.GetComponent<RectTransform>();
		rcv_alliance_scrollLayer.sizeDelta = new Vector2(rcv_alliance_scrollLayer.sizeDelta.x, rt_rcv_alliance.sizeDelta.y * rcv_alliance_item_num);
		for(int i=0; i<total_rcv_alliance_obj_num; i++)
		{
			GameObject new_obj = UnityEngine.Object.Instantiate(pref_rcv_alliance_item) as GameObject;
			ReceiveAllianceItem itemControl = new_obj.GetComponent<ReceiveAllianceItem>();
			itemControl.replyBtn.onClick.AddListener(OnReplyMessage);
			itemControl.removeBtn.onClick.AddListener(OnRemoveMessage);
			itemControl.reportBtn.onClick.AddListener(OnReportMessage);
			itemControl.cancelBtn.onClick.AddListener(OnAllianceCancel);
			itemControl.codeshareBtn.onClick.AddListener(OnAllianceCodeShare);
			itemControl.checkrouteBtn.onClick.AddListener(OnAllianceCheckRoute);

			// Set once per row, but every row comes from the same prefab, so each time it stores
			// the same panel size.
			codeshareBtn_panel_size = itemControl.btnPanel.sizeDelta;
			
			new_obj.transform.SetParent(rcv_alliance_scrollLayer.transform);
			new_obj.transform.localScale = UnityEngine.Vector3.one;
			rcv_alliance_obj_list.Add(new_obj);
		}

		snd_alliance_start_main_idx = 0;			
		snd_alliance_scroll_view_height = snd_alliance_scrollLayer.transform.parent.GetComponent<RectTransform>().rect.height;
		
		rt_snd_alliance = pref_snd_alliance_item.GetComponent<RectTransform>();
		snd_alliance_scrollLayer.sizeDelta = new Vector2(snd_alliance_scrollLayer.sizeDelta.x, rt_snd_alliance.sizeDelta.y * snd_alliance_item_num);
		for(int i=0; i<total_snd_alliance_obj_num; i++)
		{
			GameObject new_obj = UnityEngine.Object.Instantiate(pref_snd_alliance_item) as GameObject;
			SendAllianceItem itemControl = new_obj.GetComponent<SendAllianceItem>();
			itemControl.replyBtn.onClick.AddListener(OnReplyMessage);
			itemControl.removeBtn.onClick.AddListener(OnRemoveMessage);
			
			new_obj.transform.SetParent(snd_alliance_scrollLayer.transform);
			new_obj.transform.localScale = UnityEngine.Vector3.one;
			snd_alliance_obj_list.Add(new_obj);
		}

		// Picks the first tab to show: messages if there is new mail, otherwise alliance if it has
		// new mail and its tab is visible, otherwise messages.
		if(gl.IsNewMail)
			selectMessageTab( 0 );
		else if(gl.IsNewAllianceMail && alliance_Tab.gameObject.activeSelf)
			selectMessageTab( 1 );
		else
			selectMessageTab( 0 );
	}

	/// <summary>
	/// Rebinds all ten slots of the active list, starting at its start index. Example: start 13
	/// binds data rows 13 to 22 to slots 3 to 9 and then 0 to 2. It then resets the content height
	/// and shows the empty label when the count is zero. An empty received list also clears its
	/// new-mail dot and flag.
	/// </summary>
	void updateScrollList()
	{
		if(msg_tab == 0 && now_tab == 0)
		{
			for(int i=0; i<total_rcv_message_obj_num; i++)
			{
				int main_idx = i + rcv_message_start_main_idx;
				int obj_idx = main_idx % total_rcv_message_obj_num;
				updateScrollListItem(obj_idx, main_idx);
			}
			rcv_message_scrollLayer.sizeDelta = new Vector2(rcv_message_scrollLayer.sizeDelta.x, rcv_message_item_num * rt_rcv_message.sizeDelta.y);
			
			if(rcv_message_item_num == 0)
			{
				messageNewMark.enabled = false;
				gl.IsNewMail = false;

				messageNoRcvMessage.gameObject.SetActive(true);
			}
			else
			{
				messageNoRcvMessage.gameObject.SetActive(false);
			}
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			for(int i=0; i<total_snd_message_obj_num; i++)
			{
				int main_idx = i + snd_message_start_main_idx;
				int obj_idx = main_idx % total_snd_message_obj_num;
				updateScrollListItem(obj_idx, main_idx);
			}
			snd_message_scrollLayer.sizeDelta = new Vector2(snd_message_scrollLayer.sizeDelta.x, snd_message_item_num * rt_snd_message.sizeDelta.y);
			
			if(snd_message_item_num == 0)
			{
				messageNoSndMessage.gameObject.SetActive(true);
			}
			else
			{
				messageNoSndMessage.gameObject.SetActive(false);
			}
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			for(int i=0; i<total_rcv_alliance_obj_num; i++)
			{
				int main_idx = i + rcv_alliance_start_main_idx;
				int obj_idx = main_idx % total_rcv_alliance_obj_num;
				updateScrollListItem(obj_idx, main_idx);
			}
			rcv_alliance_scrollLayer.sizeDelta = new Vector2(rcv_alliance_scrollLayer.sizeDelta.x, rcv_alliance_item_num * rt_rcv_alliance.sizeDelta.y);
			
			if(rcv_alliance_item_num == 0)
			{
				allianceNewMark.enabled = false;
				gl.IsNewAllianceMail = false;
				messageNoRcvAlliance.gameObject.SetActive(true);
			}
			else
			{
				messageNoRcvAlliance.gameObject.SetActive(false);
			}
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			for(int i=0; i<total_snd_alliance_obj_num; i++)
			{
				int main_idx = i + snd_alliance_start_main_idx;
				int obj_idx = main_idx % total_snd_alliance_obj_num;
				updateScrollListItem(obj_idx, main_idx);
			}
			snd_alliance_scrollLayer.sizeDelta = new Vector2(snd_alliance_scrollLayer.sizeDelta.x, snd_alliance_item_num * rt_snd_alliance.sizeDelta.y);
			
			if(snd_alliance_item_num == 0)
			{
				messageNoSndAlliance.gameObject.SetActive(true);
			}
			else
			{
				messageNoSndAlliance.gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Binds data row main_idx to pool slot idx, or hides the slot when main_idx is past the count.
	/// Renaming the object to prefix plus main_idx is what keeps drawScrollList and the button
	/// handlers in step with the data.
	/// </summary>
	void updateScrollListItem(int idx, int main_idx)
	{
		if(msg_tab == 0 && now_tab == 0)
		{
			if(main_idx < rcv_message_item_num)
			{
				//move
				rcv_message_obj_list[idx].SetActive(true);
				rcv_message_obj_list[idx].name = rcv_message_pref_name + main_idx;
				//draw
				ReceiveMessageItem controlItem = rcv_message_obj_list[idx].GetComponent<ReceiveMessageItem>();
				// Logo indices outside 0 to 200 hide the image. Otherwise the image loads
				// Sprite/Logo/logo_ plus the index from Resources and is turned back on if an
				// earlier row hid it.
				if(rcv_message_list[main_idx].from_company_logo_idx < 0 || rcv_message_list[main_idx].from_company_logo_idx > 200)
				{
					controlItem.companyImage.sprite = null;
					controlItem.companyImage.enabled = false;
				}
				else
				{
					if (!controlItem.companyImage.enabled)
					{
					 	controlItem.companyImage.enabled = true;
					}
					controlItem.companyImage.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + rcv_message_list[main_idx].from_company_logo_idx) as Sprite;
				}
				// The alliance logo is hidden when the sender has no alliance, and on the title
				// and logo scenes. Otherwise the sender's alliance is found in gl.Alliance and its
				// logo index picks the sprite.
				if(rcv_message_list[main_idx].from_alliance_id <= 0)
				{
					controlItem.allienceImage.sprite = null;
					controlItem.allienceImage.enabled = false;
				}
				else if(UnityEngine.Application.loadedLevelName.Equals("Title") ||
						UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
				{
					controlItem.allienceImage.sprite = null;
					controlItem.allienceImage.enabled = false;
				}
				else
				{
					if (!controlItem.allienceImage.enabled)
					{
					 	controlItem.allienceImage.enabled = true;
					}
					controlItem.allienceImage.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + gl.Alliance[gl.getAllianceArrayIndex(rcv_message_list[main_idx].from_alliance_id)].logo_idx) as Sprite;
				}
				// A route index of -2 marks a row already reported, set by the REPORT_MESSAGE
				// reply, so its report button is hidden.
				if(rcv_message_list[main_idx].from_route_idx == -2)
				{
					controlItem.reportBtn.gameObject.SetActive(false);
				}
				else
				{
					controlItem.reportBtn.gameObject.SetActive(true);
				}
				// A route index of -1 adds " to all" to the label. Admins also see server,
				// channel, sender user id and in-app count.
				if(is_admin)
				{
					if(rcv_message_list[main_idx].from_route_idx == -1)
					{
						controlItem.companyName.text =  rcv_message_list[main_idx].from_companyname + "  \tSv=" + rcv_message_list[main_idx].user_server + ", Ch=" + rcv_message_list[main_idx].user_ch + ", " + rcv_message_list[main_idx].from_userid + ", -$" + rcv_message_list[main_idx].user_in_app_num + " to all";
					}
					else
					{
						controlItem.companyName.text =  rcv_message_list[main_idx].from_companyname + "  \tSv=" + rcv_message_list[main_idx].user_server + ", Ch=" + rcv_message_list[main_idx].user_ch + ", " + rcv_message_list[main_idx].from_userid + ", -$" + rcv_message_list[main_idx].user_in_app_num;
					}
				}
				else
				{
					if(rcv_message_list[main_idx].from_route_idx == -1)
					{
						controlItem.companyName.text =  rcv_message_list[main_idx].from_companyname + " to all";
					}
					else
					{
						controlItem.companyName.text =  rcv_message_list[main_idx].from_companyname;
					}
				}
				controlItem.userNickName.text = rcv_message_list[main_idx].user_nickname;
				// Both times go through LongToDateTime, so the age shown is serverDateTime minus
				// the stored receive time.
				controlItem.receiveTime.text = TimeToMessage(serverDateTime, LongToDateTime(rcv_message_list[main_idx].receive_time));
				controlItem.message.text = rcv_message_list[main_idx].message;
		    }
			else
			{
				rcv_message_obj_list[idx].SetActive(false);
			}
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			if(main_idx < snd_message_item_num)
			{
				//move
				snd_message_obj_list[idx].SetActive(true);
				snd_message_obj_list[idx].name = snd_message_pref_name + main_idx;
				//draw
				SendMessageItem controlItem = snd_message_obj_list[idx].GetComponent<SendMessageItem>();
				controlItem.user_nickname.text = snd_message_list[main_idx].user_nickname;
				controlItem.sendTime.text = TimeToMessage(serverDateTime, LongToDateTime(snd_message_list[main_idx].sendTime));
				controlItem.message.text = snd_message_list[main_idx].message;
		    }
			else
			{
				snd_message_obj_list[idx].SetActive(false);
			}
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			if(main_idx < rcv_alliance_item_num)
			{
				//move
				rcv_alliance_obj_list[idx].SetActive(true);
				rcv_alliance_obj_list[idx].name = rcv_alliance_pref_name + main_idx;
				//draw
				ReceiveAllianceItem controlItem = rcv_alliance_obj_list[idx].GetComponent<ReceiveAllianceItem>();
				if(rcv_alliance_list[main_idx].from_company_logo_idx < 0 || rcv_alliance_list[main_idx].from_company_logo_idx > 200)
				{
					controlItem.companyImage.sprite = null;
					controlItem.companyImage.enabled = false;
				}
				else
				{
					if (!controlItem.companyImage.enabled)
					{
					 	controlItem.companyImage.enabled = true;
					}
					controlItem.companyImage.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_" + rcv_alliance_list[main_idx].from_company_logo_idx) as Sprite;
				}
				if(rcv_alliance_list[main_idx].from_alliance_id <= 0)
				{
					controlItem.allienceImage.sprite = null;
					controlItem.allienceImage.enabled = false;
				}
				else if(UnityEngine.Application.loadedLevelName.Equals("Title") ||
						UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
				{
					controlItem.allienceImage.sprite = null;
					controlItem.allienceImage.enabled = false;
				}
				else
				{
					if (!controlItem.allienceImage.enabled)
					{
					 	controlItem.allienceImage.enabled = true;
					}
					controlItem.allienceImage.sprite = Resources.Load<Sprite>("Sprite/Logo/logo_alliance_" + gl.Alliance[gl.getAllianceArrayIndex(rcv_alliance_list[main_idx].from_alliance_id)].logo_idx) as Sprite;
				}
				// A reused slot may keep buttons hidden or a shrunk panel from the row it showed
				// before, so every button and the panel width are reset before this row's
				// codeshare state is applied.
				controlItem.replyBtn.gameObject.SetActive(true);
				controlItem.removeBtn.gameObject.SetActive(true);
				controlItem.reportBtn.gameObject.SetActive(true);
				controlItem.cancelBtn.gameObject.SetActive(true);
				controlItem.codeshareBtn.gameObject.SetActive(true);
				controlItem.checkrouteBtn.gameObject.SetActive(true);
				controlItem.btnPanel.gameObject.SetActive(true);
				controlItem.btnPanel.sizeDelta = codeshareBtn_panel_size;
				if(rcv_alliance_list[main_idx].from_route_idx == -2)
				{
					controlItem.reportBtn.gameObject.SetActive(false);
				}
				else
				{
					controlItem.reportBtn.gameObject.SetActive(true);
				}
				if(is_admin)
				{
					if(rcv_alliance_list[main_idx].from_route_idx == -1)
					{
						controlItem.companyName.text =  rcv_alliance_list[main_idx].from_companyname + "  \tSv=" + rcv_alliance_list[main_idx].user_server + ", Ch=" + rcv_alliance_list[main_idx].user_ch + ", " + rcv_alliance_list[main_idx].from_userid + ", -$" + rcv_alliance_list[main_idx].user_in_app_num + " to all";
					}
					else
					{
						controlItem.companyName.text =  rcv_alliance_list[main_idx].from_companyname + "  \tSv=" + rcv_alliance_list[main_idx].user_server + ", Ch=" + rcv_alliance_list[main_idx].user_ch + ", " + rcv_alliance_list[main_idx].from_userid + ", -$" + rcv_alliance_list[main_idx].user_in_app_num;
					}
				}
				else
				{
					if(rcv_alliance_list[main_idx].from_route_idx == -1)
					{
						controlItem.companyName.text =  rcv_alliance_list[main_idx].from_companyname + " to all";
					}
					else
					{
						controlItem.companyName.text =  rcv_alliance_list[main_idx].from_companyname;
					}
				}
				controlItem.userNickName.text = rcv_alliance_list[main_idx].user_nickname;
				controlItem.receiveTime.text = TimeToMessage(serverDateTime, LongToDateTime(rcv_alliance_list[main_idx].receive_time));
				controlItem.message.text = rcv_alliance_list[main_idx].message;
				controlItem.codeshare.text = rcv_alliance_list[main_idx].message_codeshare.ToString();
				// Places the three buttons at minus a third, zero and plus a third of the full
				// panel width. Example: a width of 300 puts them at -100, 0 and 100.
				controlItem.cancelBtn.GetComponent<RectTransform>().localPosition = new Vector3(-1 * codeshareBtn_panel_size.x / 3, 0, 0);
				controlItem.codeshareBtn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
				controlItem.checkrouteBtn.GetComponent<RectTransform>().localPosition = new Vector3(codeshareBtn_panel_size.x / 3, 0, 0);
				// Button layouts by codeshare state. State 1 hides the whole panel. State 2 shows
				// cancel, codeshare and check-route. States 3 and 4 show only an OK button. State
				// 5 shows reject and approve. allianceCancel and allianceCodeShare act on the same
				// state numbers.
				if(rcv_alliance_list[main_idx].message_codeshare == 1)
				{
					controlItem.btnPanel.gameObject.SetActive(false);
				}
				else if(rcv_alliance_list[main_idx].message_codeshare == 2)
				{
					controlItem.replyBtn.gameObject.SetActive(false);
					controlItem.removeBtn.gameObject.SetActive(false);
					controlItem.reportBtn.gameObject.SetActive(false);
					controlItem.cancelBtnText.text = lang_mgr.getString("cancel");
					controlItem.codeshareBtnText.text = lang_mgr.getString("codeshare");
					controlItem.checkrouteBtnText.text = lang_mgr.getString("checkroute");
				}
				else if(rcv_alliance_list[main_idx].message_codeshare == 3 || rcv_alliance_list[main_idx].message_codeshare == 4)
				{
					controlItem.replyBtn.gameObject.SetActive(false);
					controlItem.removeBtn.gameObject.SetActive(false);
					controlItem.reportBtn.gameObject.SetActive(false);
					controlItem.cancelBtn.gameObject.SetActive(false);
					controlItem.checkrouteBtn.gameObject.SetActive(false);
					controlItem.codeshareBtnText.text = lang_mgr.getString("ok");
					// Panel cut to one third of the full width, with the single remaining button
					// at its center.
					controlItem.btnPanel.sizeDelta = new Vector2(codeshareBtn_panel_size.x / 3,codeshareBtn_panel_size.y);
					controlItem.codeshareBtn.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 0);
				}
				else if(rcv_alliance_list[main_idx].message_codeshare == 5)
				{
					controlItem.replyBtn.gameObject.SetActive(false);
					controlItem.removeBtn.gameObject.SetActive(false);
					controlItem.reportBtn.gameObject.SetActive(false);
					controlItem.checkrouteBtn.gameObject.SetActive(false);
					controlItem.cancelBtnText.text = lang_mgr.getString("reject");
					controlItem.codeshareBtnText.text = lang_mgr.getString("approve");
					// Panel cut to two thirds of the full width, with check-route hidden. Example:
					// 300 becomes 200 while cancel stays at -100 and codeshare at 0.
					controlItem.btnPanel.sizeDelta = new Vector2(codeshareBtn_panel_size.x * 2.0f / 3, codeshareBtn_panel_size.y);
				}
		    }
			else
			{
				rcv_alliance_obj_list[idx].SetActive(false);
			}
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			if(main_idx < snd_alliance_item_num)
			{
				//move
				snd_alliance_obj_list[idx].SetActive(true);
				snd_alliance_obj_list[idx].name = snd_alliance_pref_name + main_idx;
				//draw
				SendAllianceItem controlItem = snd_alliance_obj_list[idx].GetComponent<SendAllianceItem>();
				controlItem.user_nickname.text = snd_alliance_list[main_idx].user_nickname;
				controlItem.sendTime.text = TimeToMessage(serverDateTime, LongToDateTime(snd_alliance_list[main_idx].sendTime));
				controlItem.message.text = snd_alliance_list[main_idx].message;
		    }
			else
			{
				snd_alliance_obj_list[idx].SetActive(false);
			}
		}
	}

	/// <summary>
	/// Places the rows: each row's main index is parsed back from its name, and the row goes to y =
	/// -rowHeight × index, so reused slots appear at their data row's place. It stops after as many
	/// rows as the count. Example: with 3 items only slots 0 to 2 are placed, at 0, -h and -2h; the
	/// other slots were hidden by updateScrollListItem.
	/// </summary>
	void drawScrollList()
	{
		int main_idx;
		int obj_idx = 0;

		if(msg_tab == 0 && now_tab == 0)
		{
			foreach (GameObject anObj in rcv_message_obj_list)
			{
				if(obj_idx < rcv_message_item_num)
				{
					// Relies on the name set in updateScrollListItem. A row whose name was never
					// set cannot be parsed here, which is why only the first count rows are
					// visited.
					main_idx = int.Parse(anObj.name.Replace(rcv_message_pref_name, string.Empty));
					anObj.transform.localPosition = new Vector3(0, (-1) * rt_rcv_message.sizeDelta.y * main_idx, 0);
					obj_idx++;
				}
				else
					return;
			}
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			foreach (GameObject anObj in snd_message_obj_list)
			{
				if(obj_idx < snd_message_item_num)
				{
					main_idx = int.Parse(anObj.name.Replace(snd_message_pref_name, string.Empty));
					anObj.transform.localPosition = new Vector3(0, (-1) * rt_snd_message.sizeDelta.y * main_idx, 0);
					obj_idx++;
				}
				else
					return;
			}
		}

		else if(msg_tab == 1 && now_tab == 0)
		{
			foreach (GameObject anObj in rcv_alliance_obj_list)
			{
				if(obj_idx < rcv_alliance_item_num)
				{
					main_idx = int.Parse(anObj.name.Replace(rcv_alliance_pref_name, string.Empty));
					anObj.transform.localPosition = new Vector3(0, (-1) * rt_rcv_alliance.sizeDelta.y * main_idx, 0);
					obj_idx++;
				}
				else
					return;
			}
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			foreach (GameObject anObj in snd_alliance_obj_list)
			{
				if(obj_idx < snd_alliance_item_num)
				{
					main_idx = int.Parse(anObj.name.Replace(snd_alliance_pref_name, string.Empty));
					anObj.transform.localPosition = new Vector3(0, (-1) * rt_snd_alliance.sizeDelta.y * main_idx, 0);
					obj_idx++;
				}
				else
					return;
			}
		}
	}

	/// <summary>
	/// Bound to the scroll view's end-drag event. It refreshes only if the pull went past the
	/// threshold. With several touches it waits until every one has ended, so lifting one finger of
	/// two does not trigger a refresh.
	/// </summary>
	public void scrollViewEndDrag()
	{
		if(isUpdate == false || gl == null)
			return;

		if(Input.touchCount > 1)
		{
			for(int i=0; i<Input.touchCount; i++)
			{
				if(Input.GetTouch(i).phase != TouchPhase.Ended)
				{
					Debug.Log("[" + i + "] " + Input.GetTouch(i).phase);
					return;
				}
			}
		}

		gl.PlaySound_ClickButton();

		UpdateMessageVC();
	}

	/// <summary>
	/// Runs on every scroll change. For the active list it does one of three things: if the bottom
	/// edge passed the last pooled row, it moves top slots to later rows; if the top edge moved
	/// above the first bound row, it moves slots back; if the content is pulled below zero, it
	/// drives the pull-to-refresh arrow.
	/// </summary>
	public void scrollViewDidScroll()
	{
		int upperCnt;
		float loc;
		float scale;
		float off_set;

		if(msg_tab == 0 && now_tab == 0)
		{
			loc = rcv_message_scrollLayer.localPosition.y;
			
			// Forward reuse only happens while there are data rows beyond the pool.
			if(rcv_message_start_main_idx + total_rcv_message_obj_num < rcv_message_item_num)
			{
				// Example with rows 100 high, a viewport 500 high, start 0 and a pool of 10: the
				// limit is 9.5 rows, so the view must pass 950, which means a scroll offset above
				// 450. At an offset of 520, 1020/100 - 9.5 = 0.7, which truncates to 0, plus 1
				// gives 1 slot to move.
				if((loc + rcv_message_scroll_view_height) / rt_rcv_message.sizeDelta.y > rcv_message_start_main_idx + total_rcv_message_obj_num - 0.5f)
				{
					upperCnt = (int)((loc + rcv_message_scroll_view_height) / rt_rcv_message.sizeDelta.y - (rcv_message_start_main_idx + total_rcv_message_obj_num - 0.5f)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						// The slot at start % 10 holds the row leaving the top. It is rebound to
						// data row start + 10 before start moves on.
						updateScrollListItem(rcv_message_start_main_idx % total_rcv_message_obj_num, rcv_message_start_main_idx + total_rcv_message_obj_num);
						rcv_message_start_main_idx++;
						// Stops once start reaches count - 1, so a fast fling cannot push the
						// window past the data.
						if(rcv_message_start_main_idx == rcv_message_item_num - 1)
							break;
					}
					drawScrollList();
					return;
				}	
			}
	
			if(rcv_message_start_main_idx > 0)	
			{
				// Backward reuse. Example: start 3, offset 240 and row height 100 give 2.4 < 3.5.
				// The count is int(3.5 - 2.4) + 1 = 2, so start drops to 2 and then to 1, and each
				// freed slot is rebound to the new start.
				if(loc / rt_rcv_message.sizeDelta.y < rcv_message_start_main_idx + 0.5f)
				{
				 	upperCnt = (int)(rcv_message_start_main_idx + 0.5f - (loc / rt_rcv_message.sizeDelta.y)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						rcv_message_start_main_idx--;
						updateScrollListItem(rcv_message_start_main_idx % total_rcv_message_obj_num, rcv_message_start_main_idx);
						if(rcv_message_start_main_idx == 0)
							break;
					}
					drawScrollList();
					return;
				}
			}	
	
			// Pull-to-refresh: scale is the pull distance divided by the indicator rect's height.
			// For received messages the threshold is 0.7. Example: a rect 100 high and an offset
			// of -75 give 0.75, which arms the refresh. A scale of exactly 0.7 matches neither
			// branch and changes nothing.
			if(loc < 0)
			{
				scale = ((Mathf.Round(loc) / rcv_message_update_rect.sizeDelta.y) * -1.0f);
				if(scale > 0.7f)
				{
					if(isUpdate == false)
					{
						// Arming resets the arrow to its sprite height, moves the pivot to the
						// bottom, turns it 180 degrees and switches the hint text. The disarm
						// branch turns it back again, so each arm must be followed by one disarm
						// for the arrow to point the right way.
						rcv_message_update_image.rectTransform.sizeDelta = new Vector2(rcv_message_update_image.rectTransform.sizeDelta.x, rcv_message_update_image.sprite.rect.size.y);
						rcv_message_update_image.rectTransform.pivot = new Vector2(0.5f, 0.0f);
						rcv_message_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						rcv_message_update_text.text = lang_mgr.getString("placerefresh");
						Debug.Log("1. isUpdate = true;");
					    isUpdate = true;
					}
					return;
				}
				else if(scale < 0.7f)
				{
					if(isUpdate == true)
					{
						rcv_message_update_image.rectTransform.pivot = new Vector2(0.5f, 1.0f);
						rcv_message_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						rcv_message_update_text.text = lang_mgr.getString("pullrefresh");
						Debug.Log("1. isUpdate = false;");
					    isUpdate = false;
					}
					else if(isUpdate == false)
					{
						// While not armed, the arrow grows with the pull: sprite height × (1 +
						// scale - 0.35). Example: a scale of 0.5 makes it 1.15 times the sprite
						// height.
						off_set = (Mathf.Round(loc) / rcv_message_update_rect.sizeDelta.y) * -1.0f;
						rcv_message_update_image.rectTransform.sizeDelta = new Vector2(rcv_message_update_image.rectTransform.sizeDelta.x, rcv_message_update_image.sprite.rect.size.y + (rcv_message_update_image.sprite.rect.size.y * (off_set - 0.35f)));
					}
				}
			}
		}
		// The sent-messages list uses the same scheme, but with a 0.8 threshold and a 0.4 offset
		// in the stretch formula.
		if(msg_tab == 0 && now_tab == 1)
		{
			loc = snd_message_scrollLayer.localPosition.y;
			
			if(snd_message_start_main_idx + total_snd_message_obj_num < snd_message_item_num)
			{
				if((loc + snd_message_scroll_view_height) / rt_snd_message.sizeDelta.y > snd_message_start_main_idx + total_snd_message_obj_num - 0.5f)
				{
					upperCnt = (int)((loc + snd_message_scroll_view_height) / rt_snd_message.sizeDelta.y - (snd_message_start_main_idx + total_snd_message_obj_num - 0.5f)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						updateScrollListItem(snd_message_start_main_idx % total_snd_message_obj_num, snd_message_start_main_idx + total_snd_message_obj_num);
						snd_message_start_main_idx++;
						if(snd_message_start_main_idx == snd_message_item_num - 1)
							break;
					}
					drawScrollList();
					return;
				}	
			}
	
			if(snd_message_start_main_idx > 0)	
			{
				if(loc / rt_snd_message.sizeDelta.y < snd_message_start_main_idx + 0.5f)
				{
				 	upperCnt = (int)(snd_message_start_main_idx + 0.5f - (loc / rt_snd_message.sizeDelta.y)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						snd_message_start_main_idx--;
						updateScrollListItem(snd_message_start_main_idx % total_snd_message_obj_num, snd_message_start_main_idx);
						if(snd_message_start_main_idx == 0)
							break;
					}
					drawScrollList();
					return;
				}
			}	
	
			if(loc < 0)
			{
				scale = ((Mathf.Round(loc) / snd_message_update_rect.sizeDelta.y) * -1.0f);
				if(scale > 0.8f)
				{
					if(isUpdate == false)
					{
						snd_message_update_image.rectTransform.sizeDelta = new Vector2(snd_message_update_image.rectTransform.sizeDelta.x, snd_message_update_image.sprite.rect.size.y);
						snd_message_update_image.rectTransform.pivot = new Vector2(0.5f, 0.0f);
						snd_message_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						snd_message_update_text.text = lang_mgr.getString("placerefresh");
					    isUpdate = true;
					}
					return;
				}
				else if(scale < 0.8f)
				{
					if(isUpdate == true)
					{
						snd_message_update_image.rectTransform.pivot = new Vector2(0.5f, 1.0f);
						snd_message_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						snd_message_update_text.text = lang_mgr.getString("pullrefresh");
					    isUpdate = false;
					}
					else if(isUpdate == false)
					{
						snd_message_update_image.rectTransform.sizeDelta = new Vector2(snd_message_update_image.rectTransform.sizeDelta.x, snd_message_update_image.sprite.rect.size.y + (snd_message_update_image.sprite.rect.size.y * ((Mathf.Round(loc) / snd_message_update_rect.sizeDelta.y) * -1.0f - 0.4f)));
					}
				}
			}
		}
		else if(msg_tab == 1 && now_tab == 0)	
		{
			// Received-alliance list: the same reuse and pull logic as above, with the 0.8
			// threshold and 0.4 offset.
			loc = rcv_alliance_scrollLayer.localPosition.y;
			
			if(rcv_alliance_start_main_idx + total_rcv_alliance_obj_num < rcv_alliance_item_num)
			{
				if((loc + rcv_alliance_scroll_view_height) / rt_rcv_alliance.sizeDelta.y > rcv_alliance_start_main_idx + total_rcv_alliance_obj_num - 0.5f)
				{
					upperCnt = (int)((loc + rcv_alliance_scroll_view_height) / rt_rcv_alliance.sizeDelta.y - (rcv_alliance_start_main_idx + total_rcv_alliance_obj_num - 0.5f)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						updateScrollListItem(rcv_alliance_start_main_idx % total_rcv_alliance_obj_num, rcv_alliance_start_main_idx + total_rcv_alliance_obj_num);
						rcv_alliance_start_main_idx++;
						if(rcv_alliance_start_main_idx == rcv_alliance_item_num - 1)
							break;
					}
					drawScrollList();
					return;
				}	
			}
	
			if(rcv_alliance_start_main_idx > 0)	
			{
				if(loc / rt_rcv_alliance.sizeDelta.y < rcv_alliance_start_main_idx + 0.5f)
				{
				 	upperCnt = (int)(rcv_alliance_start_main_idx + 0.5f - (loc / rt_rcv_alliance.sizeDelta.y)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						rcv_alliance_start_main_idx--;
						updateScrollListItem(rcv_alliance_start_main_idx % total_rcv_alliance_obj_num, rcv_alliance_start_main_idx);
						if(rcv_alliance_start_main_idx == 0)
							break;
					}
					drawScrollList();
					return;
				}
			}	
	
			if(loc < 0)
			{
				scale = ((Mathf.Round(loc) / rcv_alliance_update_rect.sizeDelta.y) * -1.0f);
				if(scale > 0.8f)
				{
					if(isUpdate == false)
					{
						rcv_alliance_update_image.rectTransform.sizeDelta = new Vector2(rcv_alliance_update_image.rectTransform.sizeDelta.x, rcv_alliance_update_image.sprite.rect.size.y);
						rcv_alliance_update_image.rectTransform.pivot = new Vector2(0.5f, 0.0f);
						rcv_alliance_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						rcv_alliance_update_text.text = lang_mgr.getString("placerefresh");
					    isUpdate = true;
					}
					return;
				}
				else if(scale < 0.8f)
				{
					if(isUpdate == true)
					{
						rcv_alliance_update_image.rectTransform.pivot = new Vector2(0.5f, 1.0f);
						rcv_alliance_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						rcv_alliance_update_text.text = lang_mgr.getString("pullrefresh");
					    isUpdate = false;
					}
					else if(isUpdate == false)
					{
						rcv_alliance_update_image.rectTransform.sizeDelta = new Vector2(rcv_alliance_update_image.rectTransform.sizeDelta.x, rcv_alliance_update_image.sprite.rect.size.y + (rcv_alliance_update_image.sprite.rect.size.y * ((Mathf.Round(loc) / rcv_alliance_update_rect.sizeDelta.y) * -1.0f - 0.4f)));
					}
				}
			}
		}
		// Sent-alliance list: the same reuse and pull logic, with the 0.8 threshold and 0.4
		// offset.
		if(msg_tab == 1 && now_tab == 1)
		{
			loc = snd_alliance_scrollLayer.localPosition.y;
			
			if(snd_alliance_start_main_idx + total_snd_alliance_obj_num < snd_alliance_item_num)
			{
				if((loc + snd_alliance_scroll_view_height) / rt_snd_alliance.sizeDelta.y > snd_alliance_start_main_idx + total_snd_alliance_obj_num - 0.5f)
				{
					upperCnt = (int)((loc + snd_alliance_scroll_view_height) / rt_snd_alliance.sizeDelta.y - (snd_alliance_start_main_idx + total_snd_alliance_obj_num - 0.5f)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						updateScrollListItem(snd_alliance_start_main_idx % total_snd_alliance_obj_num, snd_alliance_start_main_idx + total_snd_alliance_obj_num);
						snd_alliance_start_main_idx++;
						if(snd_alliance_start_main_idx == snd_alliance_item_num - 1)
							break;
					}
					drawScrollList();
					return;
				}	
			}
	
			if(snd_alliance_start_main_idx > 0)	
			{
				if(loc / rt_snd_alliance.sizeDelta.y < snd_alliance_start_main_idx + 0.5f)
				{
				 	upperCnt = (int)(snd_alliance_start_main_idx + 0.5f - (loc / rt_snd_alliance.sizeDelta.y)) + 1;
					for(int i=0; i<upperCnt; i++)
					{
						snd_alliance_start_main_idx--;
						updateScrollListItem(snd_alliance_start_main_idx % total_snd_alliance_obj_num, snd_alliance_start_main_idx);
						if(snd_alliance_start_main_idx == 0)
							break;
					}
					drawScrollList();
					return;
				}
			}	
	
			if(loc < 0)
			{
				scale = ((Mathf.Round(loc) / snd_alliance_update_rect.sizeDelta.y) * -1.0f);
				if(scale > 0.8f)
				{
					if(isUpdate == false)
					{
						snd_alliance_update_image.rectTransform.sizeDelta = new Vector2(snd_alliance_update_image.rectTransform.sizeDelta.x, snd_alliance_update_image.sprite.rect.size.y);
						snd_alliance_update_image.rectTransform.pivot = new Vector2(0.5f, 0.0f);
						snd_alliance_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						snd_alliance_update_text.text = lang_mgr.getString("placerefresh");
					    isUpdate = true;
					}
					return;
				}
				else if(scale < 0.8f)
				{
					if(isUpdate == true)
					{
						snd_alliance_update_image.rectTransform.pivot = new Vector2(0.5f, 1.0f);
						snd_alliance_update_image.rectTransform.Rotate(new Vector3(0.0f, 0.0f, 180.0f));
						snd_alliance_update_text.text = lang_mgr.getString("pullrefresh");
					    isUpdate = false;
					}
					else if(isUpdate == false)
					{
						snd_alliance_update_image.rectTransform.sizeDelta = new Vector2(snd_alliance_update_image.rectTransform.sizeDelta.x, snd_alliance_update_image.sprite.rect.size.y + (snd_alliance_update_image.sprite.rect.size.y * ((Mathf.Round(loc) / snd_alliance_update_rect.sizeDelta.y) * -1.0f - 0.4f)));
					}
				}
			}
		}
	}

	/// <summary>
	/// Starts a refresh. isUpdating makes the next reply reset and redraw instead of building the
	/// pools. The received lists are replaced before the request so the reply's rows are not added
	/// to the old ones; the alliance lists are replaced only with an alliance.
	/// </summary>
	public void UpdateMessageVC()
	{
		if(gl == null)
			return;

		isUpdating = true;
		
		//message
		rcv_message_list = new System.Collections.Generic.List<rcv_message_unit>();
		snd_message_list = new System.Collections.Generic.List<snd_message_unit>();

		//alliance
		if(gl.User.alliance_id > 0)
		{
			rcv_alliance_list = new System.Collections.Generic.List<rcv_alliance_unit>();
			snd_alliance_list = new System.Collections.Generic.List<snd_alliance_unit>();
		}
		RequestMessageData();
	}

	//Server Comm
	public void RequestMessageData()
	{		
		//Read offline info
		readSendMessage();
		if(gl.User.alliance_id > 0)
		{
			readSendAlliance();
		}

		string packet = gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
		request_idx = REQUEST.GET_MESSAGE;
		RequestToServer("message/get_message.php", packet);
	}

	/// <summary>
	/// Handles every reply, branching on request_idx. A reply's last field, or the whole reply, is
	/// compared with a fixed success token; anything else is shown raw in message box 15 of type 2.
	/// </summary>
	protected override void ResponseFromServer(string content)
	{
		if(request_idx == REQUEST.GET_MESSAGE)
		{
			int idx = 0;
			// GET_MESSAGE layout: the message count, then per message the id, nickname, company,
			// text, time, server, route, channel, logo and alliance fields, 10 in all. Admins get
			// 12, with the user id first and the in-app count after the channel. Then the alliance
			// count and rows of 10 fields (11 for admins). Then a time field on title scenes, and
			// finally "load_message_ok".
			string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");
			if(string.Compare(row[row.Length-1], "load_message_ok") == 0)
			{
				//message
				rcv_message_item_num = int.Parse(row[idx++]);
				for(int i=0; i<rcv_message_item_num; i++)
				{
					rcv_message_unit subVal = new rcv_message_unit();
					if(is_admin)
						subVal.from_userid = row[idx++];
					subVal.message_id = int.Parse(row[idx++]);
					subVal.user_nickname =  row[idx++];
					subVal.from_companyname = row[idx++];
					subVal.message = row[idx++];
					subVal.receive_time = long.Parse(row[idx++]);
					subVal.user_server = int.Parse(row[idx++]);
					subVal.from_route_idx = int.Parse(row[idx++]);
					subVal.user_ch = int.Parse(row[idx++]);
					if(is_admin)
						subVal.user_in_app_num = int.Parse(row[idx++]);
					subVal.from_company_logo_idx = int.Parse(row[idx++]);
					subVal.from_alliance_id = int.Parse(row[idx++]);
					rcv_message_list.Add(subVal);
				}

				//alliance
				rcv_alliance_item_num = int.Parse(row[idx++]);
				for(int i=0; i<rcv_alliance_item_num; i++)
				{
					rcv_alliance_unit subVal = new rcv_alliance_unit();
					if(is_admin)
						subVal.from_userid = row[idx++];
					subVal.message_id = int.Parse(row[idx++]);
					subVal.user_nickname =  row[idx++];
					subVal.from_companyname = row[idx++];
					subVal.message = row[idx++];
					subVal.receive_time = long.Parse(row[idx++]);
					subVal.user_ch = int.Parse(row[idx++]);
					subVal.from_company_logo_idx = int.Parse(row[idx++]);
					subVal.from_alliance_id = int.Parse(row[idx++]);
					subVal.message_codeshare = int.Parse(row[idx++]);
					subVal.from_route_idx = int.Parse(row[idx++]);
					rcv_alliance_list.Add(subVal);
				}

				// Only on the title and logo scenes does the reply carry the current time, which
				// then updates gl.CurrentTime.
				if(UnityEngine.Application.loadedLevelName.Equals("Title") ||
				UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
				{
					gl.CurrentTime = long.Parse(row[idx++]);
				}

				// A refresh moves every list back to the top and redraws the active one. The first
				// reply instead builds the pools once; later replies that are neither do not touch
				// the view.
				if(isUpdating)
				{
					rcv_message_start_main_idx = 0;			
					snd_message_start_main_idx = 0;
					if(gl.User.alliance_id > 0)
					{
						rcv_alliance_start_main_idx = 0;			
						snd_alliance_start_main_idx = 0;
					}
					updateScrollList();
					drawScrollList();
					isUpdating = false;

					serverDateTime = LongToDateTime(gl.CurrentTime / 100);	
				}
				else if(!isInit)
				{
					initScrollList();
					isInit = true;
				}
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.REMOVE_MESSAGE)
		{
			// Removes the received row at selected_message from the list for the current top tab.
			// This branch also handles the follow-up remove requests sent after alliance and
			// codeshare errors.
			if(string.Compare(content, "remove_message_ok") == 0)
			{
				if(msg_tab == 0)	
				{
					rcv_message_list.RemoveAt(selected_message);
					rcv_message_item_num = rcv_message_list.Count;	
				}
				else if(msg_tab == 1)	
				{
					rcv_alliance_list.RemoveAt(selected_message);
					rcv_alliance_item_num = rcv_alliance_list.Count;	
				}	
				updateScrollList();
				drawScrollList();
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.REMOVE_MESSAGE_ALL)
		{
			if(string.Compare(content, "remove_message_all_ok") == 0)
			{
				if(msg_tab == 0)	
				{
					rcv_message_list.Clear();
					rcv_message_item_num = rcv_message_list.Count;	
				}
				else if(msg_tab == 1)	
				{
					rcv_alliance_list.Clear();
					rcv_alliance_item_num = rcv_alliance_list.Count;	
				}	
				updateScrollList();
				drawScrollList();
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.REPORT_MESSAGE)
		{
			// A report is sent as a message, so its reply ends with "message_send_ok". On title
			// scenes its first field is the current time. The row is marked -2 and only its slot
			// is rebound, which hides that report button.
			string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");
			if(row [row.Length - 1].Equals("message_send_ok")) 
			{
				if(UnityEngine.Application.loadedLevelName.Equals("Title") ||
				UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
				{
					gl.CurrentTime = long.Parse(row[0]);
				}
				showDelayMessageBox(1, 178);
				int obj_idx = 0;
				if(msg_tab == 0)	
				{
					rcv_message_list[selected_message].from_route_idx = -2;
					obj_idx = selected_message % total_rcv_message_obj_num;
				}
				else if(msg_tab == 1)	
				{
					rcv_alliance_list[selected_message].from_route_idx = -2;
					obj_idx = selected_message % total_rcv_alliance_obj_num;
				}	
				updateScrollListItem(obj_idx, selected_message);	
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.APPROVE_ALLIANCE_MEMBER)
		{
			// On "alliance_id_mismatch" the error is shown and a remove request for the same
			// message is sent at once. Its reply then goes through the REMOVE_MESSAGE branch,
			// which takes the row out of the list.
			if(content.Equals("approve_alliance_new_member_ok"))
			{
				showDelayMessageBox(1, 137);
				removeLocalAllianceMessage();
			}
			else if(content.Equals("alliance_id_mismatch"))
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);

				string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
				request_idx = REQUEST.REMOVE_MESSAGE;
				RequestToServer("message/remove_message.php", packet);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.DENY_ALLIANCE_MEMBER)
		{
			// The deny request goes to the same approve_alliance_new_member.php script, with a
			// flag of 0, so its success token is the same one the approve branch checks.
			if(content.Equals("approve_alliance_new_member_ok"))
			{
				showDelayMessageBox(1, 139);
				removeLocalAllianceMessage();
			}
			else if(content.Equals("alliance_id_mismatch"))
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);

				string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
				request_idx = REQUEST.REMOVE_MESSAGE;
				RequestToServer("message/remove_message.php", packet);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.ACCEPT_CODESHARE)
		{
			// The first field is the partner user index. The route becomes codeshare state 4 and
			// the company count for its city pair and class goes up by one in both directions, in
			// layer 0 of RouteSum and in RouteSumOrg. Closing box 146 then removes the message
			// through ChangeViewByMessageClose.
			string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");
			if(string.Compare(row[row.Length-1], "accept_code_share_ok") == 0)
			{
				int user_idx = int.Parse(row[0]);
				int rt = gl.getRouteArrayIndex(rcv_alliance_list[selected_message].from_route_idx);
				gl.Route[0, rt].cs = 4;
				gl.Route[0, rt].cs_user_idx = user_idx;
				int from_idx = gl.Route[0, rt].city[0];
				int to_idx = gl.Route[0, rt].city[1];
				int classify = gl.Route[0, rt].classify;
				gl.RouteSum[0, from_idx, to_idx].company_num[classify]++;
				gl.RouteSum[0, to_idx, from_idx].company_num[classify]++;
				gl.RouteSumOrg[from_idx, to_idx].company_num[classify]++;
				gl.RouteSumOrg[to_idx, from_idx].company_num[classify]++;

				showDelayMessageBox(1, 146, 1);

			}
			else if(content.Equals("wrong_slave_route_info") || content.Equals("cannot_find_route") || content.Equals("cannot_deny_codeshare"))
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);

				string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
				request_idx = REQUEST.REMOVE_MESSAGE;
				RequestToServer("message/remove_message.php", packet);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.DENY_CODESHARE)
		{
			// On success the route's codeshare state goes back to 0, and closing box 149 removes
			// the message through ChangeViewByMessageClose.
			if(content.Equals("deny_code_share_ok"))
			{
				int rt = gl.getRouteArrayIndex(rcv_alliance_list[selected_message].from_route_idx);
				gl.Route[0, rt].cs = 0;				

				showDelayMessageBox(1, 149, 1);

			}
			else if(content.Equals("wrong_slave_route_info") || content.Equals("cannot_find_route") || content.Equals("cannot_deny_codeshare"))
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);

				string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
				request_idx = REQUEST.REMOVE_MESSAGE;
				RequestToServer("message/remove_message.php", packet);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}
		else if(request_idx == REQUEST.ACCEPT_CODESHARE_RECEIVE)
		{
			// Reply fields in order: schedule, three fares, cabin service, meal, then the success
			// token. If the route was in codeshare state 1, the RouteSumOrg counts are raised in
			// both directions before the state becomes 2.
			int idx = 0;
			string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");
			if(string.Compare(row[row.Length-1], "accept_code_share_receive_ok") == 0)
			{
				int rt = gl.getRouteArrayIndex(rcv_alliance_list[selected_message].from_route_idx);
				if(gl.Route[0, rt].cs == 1)
				{
					gl.RouteSumOrg[gl.Route[0, rt].city[0], gl.Route[0, rt].city[1]].company_num[gl.Route[0, rt].classify]++;
					gl.RouteSumOrg[gl.Route[0, rt].city[1], gl.Route[0, rt].city[0]].company_num[gl.Route[0, rt].classify]++;
				}

				gl.Route[0, rt].schedule = int.Parse(row[idx++]);
				gl.Route[0, rt].fare[0] = int.Parse(row[idx++]);
				gl.Route[0, rt].fare[1] = int.Parse(row[idx++]);
				gl.Route[0, rt].fare[2] = int.Parse(row[idx++]);
				gl.Route[0, rt].cabin_service = int.Parse(row[idx++]);
				gl.Route[0, rt].meal = long.Parse(row[idx++]);
				gl.Route[0, rt].cs = 2;	
				
				removeLocalAllianceMessage();
			}
			else if(content.Equals("cannot_find_route"))
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);

				string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
				request_idx = REQUEST.REMOVE_MESSAGE;
				RequestToServer("message/remove_message.php", packet);
			}
			else
			{
				gl.MessageAdd = string.Format("[{0}]", content);
				showDelayMessageBox(2, 15);
			}
		}	
	}

	/// <summary>
	/// Used after approve, deny and accept-receive succeed. It drops the alliance row at
	/// selected_message and redraws the active list.
	/// </summary>
	private void removeLocalAllianceMessage()
	{
		rcv_alliance_list.RemoveAt(selected_message);
		rcv_alliance_item_num = rcv_alliance_list.Count;	
		updateScrollList();
		drawScrollList();
	}

	/// <summary>
	/// Ignored when the tab is already selected. now_tab is set to -1 so that selectTab(0) gets
	/// past its own guard and does not play a second click sound.
	/// </summary>
	public void selectMessageTab( int changeMessageTab /*0: message, 1: alliance*/)
	{	
		if(msg_tab == changeMessageTab)
			return;

		if(msg_tab != -1)
			gl.PlaySound_ClickButton();		

		msg_tab = changeMessageTab;
			
		switch(msg_tab)
		{
		case 0:
			message_Tab.image.sprite = msgTabImages[0];
			alliance_Tab.image.sprite = msgTabImages[1];
			break;
		case 1:
			message_Tab.image.sprite = msgTabImages[1];
			alliance_Tab.image.sprite = msgTabImages[0];
			break;
		}
		
		now_tab = -1;
		selectTab(0);
	}

	/// <summary>
	/// Moves every list back to the top and every content layer back to zero. It then hides all
	/// four panels and turns off their scrolling, and turns on only the active one, so hidden lists
	/// get no scroll events. Opening a received tab clears its new-mail flag. It then resets the
	/// reference time and redraws.
	/// </summary>
	public void selectTab( int changeTab /*0: rcv, 1: snd*/)
	{	
		if(now_tab == changeTab)
			return;
		
		if(now_tab != -1)
			gl.PlaySound_ClickButton();				
			
		now_tab = changeTab;
		rcv_message_start_main_idx = 0;			
		snd_message_start_main_idx = 0;			
		rcv_alliance_start_main_idx = 0;			
		snd_alliance_start_main_idx = 0;			
		
		//Start의 이후에 다시 drawScrollview를 부르면서 content를 만들어줄때 position위치를 화면전체를 벗어나서 만드는 현상 발생함.
		//init후 원점으로 만들어줌.
		rcv_message_scrollLayer.localPosition = Vector3.zero;
		snd_message_scrollLayer.localPosition = Vector3.zero;
		rcv_alliance_scrollLayer.localPosition = Vector3.zero;
		snd_alliance_scrollLayer.localPosition = Vector3.zero;

		panel_rcv_message.gameObject.SetActive(false);
		panel_snd_message.gameObject.SetActive(false);
		panel_rcv_alliance.gameObject.SetActive(false);
		panel_snd_alliance.gameObject.SetActive(false);

		rcv_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = false;
		snd_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = false;
		rcv_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = false;
		snd_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = false;

		rcv_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = false;
		snd_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = false;
		rcv_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = false;
		snd_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = false;

		switch(now_tab)
		{
		case 0:
			rcv_Tab.image.sprite = tabImages[0];
			snd_Tab.image.sprite = tabImages[3];
			rcv_Tab.transition = UnityEngine.UI.Selectable.Transition.None;
			snd_Tab.transition = UnityEngine.UI.Selectable.Transition.ColorTint;
			rcv_Tab.interactable = false;
			snd_Tab.interactable = true;
			if(msg_tab == 0)
			{
				gl.IsNewMail = false;

				panel_rcv_message.gameObject.SetActive(true);
				rcv_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = true;
				rcv_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = true;
			}
			else
			{
				gl.IsNewAllianceMail = false;

				panel_rcv_alliance.gameObject.SetActive(true);
				rcv_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = true;
				rcv_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = true;
			}
			break;
		case 1:
			rcv_Tab.image.sprite = tabImages[1];
			snd_Tab.image.sprite = tabImages[2];
			rcv_Tab.transition = UnityEngine.UI.Selectable.Transition.ColorTint;
			snd_Tab.transition = UnityEngine.UI.Selectable.Transition.None;
			rcv_Tab.interactable = true;
			snd_Tab.interactable = false;
			if(msg_tab == 0)
			{
				panel_snd_message.gameObject.SetActive(true);
				snd_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = true;
				snd_message_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = true;
			}
			else
			{
				panel_snd_alliance.gameObject.SetActive(true);
				snd_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().inertia = true;
				snd_alliance_scrollLayer.transform.parent.GetComponent<UnityEngine.UI.ScrollRect>().vertical = true;
			}
			break;
		}
		serverDateTime = LongToDateTime(gl.CurrentTime / 100);
		updateScrollList();
		drawScrollList();
	}

	/// <summary>
	/// Reached from the long press in Update. The selected object is the message text, and its
	/// parent row's name gives the data index. That row's text is copied to the clipboard through
	/// ClipboardManager and a toast is shown.
	/// </summary>
	public void OnCopyMessage()
	{
		gl.PlaySound_ClickButton();

		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		int obj_idx = -1;
		string message = string.Empty;

		if(msg_tab == 0 && now_tab == 0)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_message_pref_name, string.Empty));
			message = rcv_message_list[obj_idx].message;
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_message_pref_name, string.Empty));
			message = snd_message_list[obj_idx].message;
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
			message = rcv_alliance_list[obj_idx].message;
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_alliance_pref_name, string.Empty));
			message = snd_alliance_list[obj_idx].message;
		}
		
		copyMessage(message);
	}

	private void copyMessage(string str)
	{
		ClipboardManager.clipboard = str;
		showToastBox(lang_mgr.getString("copymessage"));
	}

	/// <summary>
	/// Opens the compose window with the row's nickname: the sender for received rows, the
	/// recipient for sent rows.
	/// </summary>
	public void OnReplyMessage()
	{
		gl.PlaySound_OpeningPage();

		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		int obj_idx = -1;
		string nickname = string.Empty;

		if(msg_tab == 0 && now_tab == 0)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_message_pref_name, string.Empty));
			nickname = rcv_message_list[obj_idx].user_nickname;
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_message_pref_name, string.Empty));
			nickname = snd_message_list[obj_idx].user_nickname;
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
			nickname = rcv_alliance_list[obj_idx].user_nickname;
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			obj_idx = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_alliance_pref_name, string.Empty));
			nickname = snd_alliance_list[obj_idx].user_nickname;
		}
		
		OnSendMessageVC(nickname);
	}

	/// <summary>
	/// Only received rows have a report button, so msg_tab alone chooses the prefix. The report is
	/// sent only after confirmation box 177, through reportMessage.
	/// </summary>
	public void OnReportMessage()
	{
		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		if(msg_tab == 0)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_message_pref_name, string.Empty));
		}
		else if(msg_tab == 1)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
		}

		showMessageBox(3, 177);
	}

	/// <summary>
	/// Sends the report as an ordinary message to "admin". Its text is "[Report]# " + nickname + "#
	/// " + message, and the packet also carries msg_tab and the message id.
	/// </summary>
	public void reportMessage()
	{
		string nickname = string.Empty;
		string message = string.Empty;
		int msg_id = 0;
		if(msg_tab == 0)
		{
			nickname = rcv_message_list[selected_message].user_nickname;
			message = rcv_message_list[selected_message].message;
			msg_id = rcv_message_list[selected_message].message_id;
		}
		else if(msg_tab == 1)
		{
			nickname = rcv_alliance_list[selected_message].user_nickname;
			message = rcv_alliance_list[selected_message].message;
			msg_id = rcv_alliance_list[selected_message].message_id;
		}
		message = "[Report]# " + nickname + "# " + message;

		string packet;
		packet = "admin" + SEPARATOR_CHAR + " " + message + SEPARATOR_CHAR + " " +
			msg_tab + SEPARATOR_CHAR + " " + msg_id + SEPARATOR_CHAR + " " +
			gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;

		request_idx = REQUEST.REPORT_MESSAGE;
		RequestToServer("message/send_message.php", packet);
	}

	/// <summary>
	/// Only stores the row index. Removal happens after confirmation box 98, through removeMessage.
	/// </summary>
	public void OnRemoveMessage()
	{
		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		if(msg_tab == 0 && now_tab == 0)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_message_pref_name, string.Empty));
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_message_pref_name, string.Empty));
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			selected_message = int.Parse(currentObj.gameObject.transform.parent.gameObject.name.Replace(snd_alliance_pref_name, string.Empty));
		}
		showMessageBox(3, 98);
	}

	/// <summary>
	/// Received rows are removed on the server and leave the list when the reply arrives. Sent rows
	/// are removed from the local list and the file is rewritten at once.
	/// </summary>
	private void removeMessage()
	{
		if(msg_tab == 0 && now_tab == 0)
		{
			string packet = rcv_message_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE;
			RequestToServer("message/remove_message.php", packet);
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			snd_message_list.RemoveAt(selected_message);
			// The count must drop before the write, because writeSendMessage copies the first
			// item_num entries of the list.
			snd_message_item_num--;	
			writeSendMessage(null);
			UpdateView();
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE;
			RequestToServer("message/remove_message.php", packet);
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			snd_alliance_list.RemoveAt(selected_message);
			snd_alliance_item_num--;	
			writeSendAlliance(null);
			UpdateView();
		}
	}

	/// <summary>
	/// These buttons sit inside btnPanel within the row, so the row's name is on the grandparent,
	/// not the parent.
	/// </summary>
	public void OnAllianceCancel()
	{
		gl.PlaySound_ClickButton();

		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		int obj_idx = int.Parse(currentObj.transform.parent.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
		selected_message = obj_idx;
		allianceCancel();
	}

	/// <summary>
	/// State 5 sends a deny for the joining member straight away, with a flag of 0. Any other state
	/// asks through box 148, which on yes sends the codeshare deny.
	/// </summary>
	public void allianceCancel()
	{
		if(rcv_alliance_list[selected_message].message_codeshare == 5)
		{
			string packet = rcv_alliance_list[selected_message].user_nickname + SEPARATOR_CHAR + " " + 0 + SEPARATOR_CHAR + " " +  gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.DENY_ALLIANCE_MEMBER;
			RequestToServer("alliance/approve_alliance_new_member.php", packet);
		}
		else
		{
			showMessageBox(3, 148);
		}
	}

	public void OnAllianceCodeShare()
	{
		gl.PlaySound_ClickButton();

		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		int obj_idx = int.Parse(currentObj.transform.parent.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
		selected_message = obj_idx;
		allianceCodeShare();
	}

	/// <summary>
	/// Maps the middle button to an action by state. State 2 asks through box 145 before accepting.
	/// State 3 accepts the receive at once. State 4 removes the route locally and then the message.
	/// State 5 asks through box 131 before approving the member with a flag of 1.
	/// </summary>
	public void allianceCodeShare()
	{
		if(rcv_alliance_list[selected_message].message_codeshare == 2)
		{
			showMessageBox(3, 145);
		}
		else if(rcv_alliance_list[selected_message].message_codeshare == 3)
		{
			string packet = rcv_alliance_list[selected_message].from_route_idx + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.ACCEPT_CODESHARE_RECEIVE;
			RequestToServer("alliance/accept_code_share_receive.php", packet);
		}
		else if(rcv_alliance_list[selected_message].message_codeshare == 4)
		{
			// Finds the layer-0 route with this message's route index that is in codeshare state
			// 1. It calls CopyRouteData for each pair j, j+1 from that route to the end, then
			// lowers RouteNum by one. Example: 5 routes with a match at 1 give the pairs (1,2),
			// (2,3) and (3,4), leaving 4.
			for(int i=0; i<gl.RouteNum[0]; i++)
			{
				if(gl.Route[0, i].idx == rcv_alliance_list[selected_message].from_route_idx &&
				   gl.Route[0, i].cs == 1)
				{
					for(int j=i; j<gl.RouteNum[0] - 1; j++)
					{
						gl.CopyRouteData(j, j + 1);
					}
					gl.RouteNum[0]--;
					break;
				}
			}
			string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE;
			RequestToServer("message/remove_message.php", packet);
		}
		else if(rcv_alliance_list[selected_message].message_codeshare == 5)
		{
			showMessageBox(3, 131);
		}
	}

	public void OnAllianceCheckRoute()
	{
		gl.PlaySound_ClickButton();

		GameObject currentObj;
		currentObj = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
		int obj_idx = int.Parse(currentObj.transform.parent.parent.gameObject.name.Replace(rcv_alliance_pref_name, string.Empty));
		selected_message = obj_idx;
		allianceCheckRoute();
	}

	/// <summary>
	/// Sets the selected route and the alliance-mail flags that the route screen reads, then opens
	/// the route management window under the game main scene.
	/// </summary>
	public void allianceCheckRoute()
	{
		gl.SelectedRoute = gl.getRouteArrayIndex(rcv_alliance_list[selected_message].from_route_idx);
		gl.IsRouteDetailFromAllianceMail = true;
		gl.IsRouteDetailFromGameMain = false;
		GameObject new_window = GameObject.Instantiate(Resources.Load<GameObject>("SubView/MakeRoute/RouteManagementVC")) as GameObject;
		new_window.transform.SetParent(SceneLoader.GameMainScene.transform);
	}

	/// <summary>
	/// Used after local changes, which only touch the sent lists, so it redraws only when the sent
	/// tab is active.
	/// </summary>
	public void UpdateView()
	{
		if(now_tab == 1)
		{
			updateScrollList();
			drawScrollList();
		}
	}

	/// <summary>
	/// File layout: the count, then a nickname, time and message for each entry, all joined by
	/// SEPARATOR_CHAR and a space. Entry i is in fields 3i+1 to 3i+3; for example, entry 1 is in
	/// fields 4, 5 and 6. If the file is missing, the count becomes 0 and the list is left as it
	/// is.
	/// </summary>
	public void readSendMessage()
	{
		if(!File.Exists(UnityEngine.Application.persistentDataPath + "/" + snd_message_fileName))
		{
		 	Debug.Log("File not found! " + UnityEngine.Application.persistentDataPath + "/" + snd_message_fileName);
			snd_message_item_num=0;
			return;	
		}
		
		snd_message_list = new System.Collections.Generic.List<snd_message_unit>();
				
		StreamReader sr = File.OpenText(UnityEngine.Application.persistentDataPath + "/" + snd_message_fileName);	
		Debug.Log("File Opened! " + UnityEngine.Application.persistentDataPath + "/" + snd_message_fileName);

		string content = sr.ReadToEnd();
		string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");


		snd_message_item_num = int.Parse(row[0]);
		for(int i=0; i<snd_message_item_num; i++)
		{
			snd_message_unit subVal = new snd_message_unit();
			subVal.user_nickname = row[i * 3 + 1];
			subVal.sendTime = long.Parse(row[i * 3 + 2]);
			subVal.message = row[i * 3 + 3];
			
			snd_message_list.Add(subVal);
		}
		
		Debug.Log("Send Message Read! cnt = " + snd_message_item_num);
		sr.Close();
	}

	/// <summary>
	/// data is {nickname, message} from the compose window, or null to just rewrite the file. A new
	/// entry goes first, stamped with gl.CurrentTime / 100. After writing, the file is read back so
	/// the list and count match it.
	/// </summary>
	public void writeSendMessage(string[] data)
	{
		write_message_list = new System.Collections.Generic.List<snd_message_unit>();
		if(data != null)
		{
			snd_message_unit subVal = new snd_message_unit();
			subVal.user_nickname = data[0];
			subVal.sendTime = gl.CurrentTime / 100; //gl.CurrentTime is precise to second, but server return minute format
			subVal.message = data[1];
			write_message_list.Add(subVal);
		}
		
		for(int i=0; i<snd_message_item_num; i++)
		{
			write_message_list.Add(snd_message_list[i]);
		}
		
		StreamWriter sw = File.CreateText(UnityEngine.Application.persistentDataPath + "/" + snd_message_fileName);
		sw.Write(write_message_list.Count);
		for(int i=0; i<write_message_list.Count; i++)
		{
			sw.Write(SEPARATOR_CHAR + " {0}" + SEPARATOR_CHAR + " {1}" + SEPARATOR_CHAR + " {2}", write_message_list[i].user_nickname, write_message_list[i].sendTime, write_message_list[i].message);
		}
		
		Debug.Log(sw);
		sw.Close();
		
		readSendMessage();
	}

	/// <summary>
	/// Same layout and rules as readSendMessage, for sent alliance items.
	/// </summary>
	public void readSendAlliance()
	{
		if(!File.Exists(UnityEngine.Application.persistentDataPath + "/" + snd_alliance_fileName))
		{
		 	Debug.Log("File not found! " + UnityEngine.Application.persistentDataPath + "/" + snd_alliance_fileName);
			snd_alliance_item_num=0;
			return;	
		}
		
		snd_alliance_list = new System.Collections.Generic.List<snd_alliance_unit>();
				
		StreamReader sr = File.OpenText(UnityEngine.Application.persistentDataPath + "/" + snd_alliance_fileName);	
		Debug.Log("File Opened! " + UnityEngine.Application.persistentDataPath + "/" + snd_alliance_fileName);

		string content = sr.ReadToEnd();
		string[] row = Regex.Split(content, SEPARATOR_CHAR + " ");
		
		snd_alliance_item_num = int.Parse(row[0]);
		for(int i=0; i<snd_alliance_item_num; i++)
		{
			snd_alliance_unit subVal = new snd_alliance_unit();
			subVal.user_nickname = row[i * 3 + 1];
			subVal.sendTime = long.Parse(row[i * 3 + 2]);
			subVal.message = row[i * 3 + 3];
			
			snd_alliance_list.Add(subVal);
		}
		
		Debug.Log("Send Alliance Read! cnt = " + snd_alliance_item_num);
		sr.Close();
	}

	/// <summary>
	/// Same as writeSendMessage, for the sent-alliance file, which it also reads back after
	/// writing.
	/// </summary>
	public void writeSendAlliance(string[] data)
	{
		write_alliance_list = new System.Collections.Generic.List<snd_alliance_unit>();
		if(data != null)
		{
			snd_alliance_unit subVal = new snd_alliance_unit();
			subVal.user_nickname = data[0];
			subVal.sendTime = gl.CurrentTime / 100; //gl.CurrentTime is precise to second, but server return minute format
			subVal.message = data[1];
			write_alliance_list.Add(subVal);
		}
		
		for(int i=0; i<snd_alliance_item_num; i++)
		{
			write_alliance_list.Add(snd_alliance_list[i]);
		}
		
		StreamWriter sw = File.CreateText(UnityEngine.Application.persistentDataPath + "/" + snd_alliance_fileName);
		sw.Write(write_alliance_list.Count);
		for(int i=0; i<write_alliance_list.Count; i++)
		{
			sw.Write(SEPARATOR_CHAR + " {0}" + SEPARATOR_CHAR + " {1}" + SEPARATOR_CHAR + " {2}", write_alliance_list[i].user_nickname, write_alliance_list[i].sendTime, write_alliance_list[i].message);
		}
		sw.Close();
		
		readSendAlliance();
	}

	/// <summary>
	/// Creates the compose window and passes it two things through Unity SendMessage: this object
	/// as its parent, and {nickname, msg_tab as text}, so it knows whom to address and which list
	/// to save into.
	/// </summary>
	public void OnSendMessageVC(string nickName)
	{
		gl.PlaySound_OpeningPage();

		GameObject new_window = GameObject.Instantiate( Resources.Load<GameObject>("SubView/Message/SendMessageVC" ) ) as GameObject;
		new_window.SendMessage("SetParentVC", base.gameObject);
		string[] data = {nickName, msg_tab.ToString()};
		Debug.Log("Send = " + data[0] + ", " + data[1]);
		new_window.SendMessage("SetMessageInfo", data);
	}	

	/// <summary>
	/// An empty nickname opens a blank compose window.
	/// </summary>
	public void OnTouchWrite()
	{
		gl.PlaySound_OpeningPage();

		Debug.Log("Write");
		OnSendMessageVC(string.Empty);
	}
	/// <summary>
	/// Opens the compose window addressed to "admin".
	/// </summary>
	public void OnTouchDebug()
	{	
		gl.PlaySound_OpeningPage();

		Debug.Log("Debug");
		OnSendMessageVC("admin");
	}

	/// <summary>
	/// Only asks. Confirmation box 53 triggers removeAll.
	/// </summary>
	public void OnRemoveAll()
	{
		showMessageBox(3, 53);
	}

	/// <summary>
	/// Received lists are cleared by a server request and emptied when its reply arrives. Sent
	/// lists are cleared locally and their file is rewritten with a count of 0.
	/// </summary>
	public void removeAll()
	{
		if(msg_tab == 0 && now_tab == 0)
		{
			string packet = gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE_ALL;

			RequestToServer("message/remove_message_all.php", packet);
		}
		else if(msg_tab == 0 && now_tab == 1)
		{
			snd_message_list.Clear();
			snd_message_item_num = 0;
			writeSendMessage(null);
			UpdateView();
		}
		else if(msg_tab == 1 && now_tab == 0)
		{
			string packet = gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE_ALL;
			RequestToServer("message/remove_message_all.php", packet);
		}
		else if(msg_tab == 1 && now_tab == 1)
		{
			snd_alliance_list.Clear();
			snd_alliance_item_num = 0;
			writeSendAlliance(null);
			UpdateView();
		}
	}
				
	/// <summary>
	/// Logs the relative label for a fixed twelve-digit stamp against the current time, along with
	/// the raw current time.
	/// </summary>
	public void TestMessage()
	{
		Debug.Log(TimeToMessage(LongToDateTime(gl.CurrentTime / 100), LongToDateTime(201410291830)));
		Debug.Log(gl.CurrentTime);		
	}

	/// <summary>
	/// Clears the alliance-route flag, updates the money view's mail mark outside the title scenes,
	/// turns multi-touch back on, and destroys this view.
	/// </summary>
	public void OnTouchClose()
	{		
		if(gl!=null) gl.IsRouteDetailFromAllianceMail = false;

		if(!UnityEngine.Application.loadedLevelName.Equals("Title") &&
		   !UnityEngine.Application.loadedLevelName.Equals("CompanyLogo")) 
		{
			SceneLoader.MoneyVCmgr.UpdateNewMailMark();
		}

		Input.multiTouchEnabled = true;

		gl.PlaySound_ClosingPage();
		Destroy(base.gameObject);
	}


	/// <summary>
	/// Runs when result boxes 146 or 149 close after a codeshare accept or deny, and removes the
	/// handled alliance message on the server.
	/// </summary>
	protected override void ChangeViewByMessageClose()
	{
		if(gl.MessageIndex == 146 ||
		   gl.MessageIndex == 149)
		{
			string packet = rcv_alliance_list[selected_message].message_id + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.REMOVE_MESSAGE;
			RequestToServer("message/remove_message.php", packet);
		}
	}

	/// <summary>
	/// Acts on the number of the confirmed box: 53 removes all, 98 removes one row, 177 reports,
	/// 145 accepts a codeshare, 148 denies one, and 131 approves a member. Each acts on
	/// selected_message where it needs a row.
	/// </summary>
	protected override void closeMessageYes()
	{
		base.closeMessageYes();

		if(gl.MessageIndex == 53)
		{
			removeAll();
		}
		else if(gl.MessageIndex == 98)
		{
			removeMessage();
		}
		else if(gl.MessageIndex == 177)
		{
			reportMessage();
		}
		else if(gl.MessageIndex == 145)
		{
			string packet = rcv_alliance_list[selected_message].from_route_idx + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.ACCEPT_CODESHARE;
			RequestToServer("alliance/accept_code_share.php", packet);
		}
		else if(gl.MessageIndex == 148)
		{
			string packet = rcv_alliance_list[selected_message].from_route_idx + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.DENY_CODESHARE;
			RequestToServer("alliance/deny_code_share.php", packet);
		}
		else if(gl.MessageIndex == 131)
		{
			string packet = rcv_alliance_list[selected_message].user_nickname + SEPARATOR_CHAR + " " + 1 + SEPARATOR_CHAR + " " + gl.UserID + SEPARATOR_CHAR + " " + gl.Passwd;
			request_idx = REQUEST.APPROVE_ALLIANCE_MEMBER;
			RequestToServer("alliance/approve_alliance_new_member.php", packet);
		}
	}

	/// <summary>
	/// Values of at least 10^13 are read as 14 digits, YYYYMMDDhhmmss; smaller ones as 12 digits,
	/// YYYYMMDDhhmm with seconds set to 0. Each part is the remainder after taking off the higher
	/// parts, divided by its place value; for 12 digits, time / 10^8 gives the four-digit year.
	/// </summary>
	public DateTime LongToDateTime(long time)
	{
		// input: yyyymmddhhmmss or yyyymmddhhmm
		if (time >= 10000000000000)
		{
			long year = time / 10000000000L;
			long month = (time - year * 10000000000L) / 100000000L;			
			long day = (time - year * 10000000000L - month * 100000000L) / 1000000L;
			long hour = (time - year * 10000000000L - month * 100000000L - day * 1000000L) / 10000L;
			long minute = (time - year * 10000000000L - month * 100000000L - day * 1000000L - hour * 10000L) / 100L;
			long second = (time - year * 10000000000L - month * 100000000L - day * 1000000L - hour * 10000L - minute * 100L) / 1L;
			return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second);
		}
		else
		{
			long year = time / 100000000L;
			long month = (time - year * 100000000L) / 1000000L;			
			long day = (time - year * 100000000L - month * 1000000L) / 10000L;
			long hour = (time - year * 100000000L - month * 1000000L - day * 10000L) / 100L;
			long minute = (time - year * 100000000L - month * 1000000L - day * 10000L - hour * 100L) / 1L;
			long second = 0;
			return new DateTime((int)year, (int)month, (int)day, (int)hour, (int)minute, (int)second);
		}
	}
	/// <summary>
	/// Picks a label by the message's age. Example: 3,700 s gives "1h 1m ago". 40 days gives
	/// floor(40/31) = 1 month and 9 days, so "1m 9d ago". 400 days gives "1y 1m ago". A negative
	/// age counts as "now". "m" means minutes in the shorter labels and 31-day months in the longer
	/// ones.
	/// </summary>
	public string TimeToMessage(DateTime serverDateTime, DateTime msgDateTime) 
	{
		TimeSpan timeSpan = new TimeSpan(serverDateTime.Ticks - msgDateTime.Ticks);
		double seconds = timeSpan.TotalSeconds;
		if (seconds < MINUTE) {
			return "now";
		} 
		else if (seconds < HOUR) 
		{
			return timeSpan.Minutes + "m ago";
		} 
		else if (seconds < DAY)
		{
			return timeSpan.Hours + "h " + timeSpan.Minutes + "m ago";
		}
		else if (seconds < DAY * 31)
		{
			return timeSpan.Days + "d " + timeSpan.Hours + "h ago";
		} 
		else if (seconds < DAY * 365)
		{
			int m = Convert.ToInt32(Math.Floor((double)timeSpan.Days / 31));
			return m + "m " + (timeSpan.Days - m * 31) + "d ago";
		} 
		else 
		{
			int y = Convert.ToInt32(Math.Floor((double)timeSpan.Days / 365));
			int m = Convert.ToInt32(Math.Floor((double)(timeSpan.Days - 365 * y) / 31));
			return y + "y " + m + "m ago";
		}
	}

	/// <summary>
	/// One received message, filled from the GET_MESSAGE reply. from_userid and user_in_app_num are
	/// filled only for admins. A route index of -1 marks a message to all, and -2 marks one already
	/// reported.
	/// </summary>
	public class rcv_message_unit
	{
		public int message_id=0;
		public int user_in_app_num=0;
		public int user_server=0;
		public int user_ch=0;
		public string user_nickname;
		public string from_companyname;
		public string from_userid;
		public long receive_time=0;
		public int from_company_logo_idx=0;
		public int from_alliance_id=0;
		public int from_route_idx=0;
		public string message;
	};

	/// <summary>
	/// One sent message as stored in the local file.
	/// </summary>
	public class snd_message_unit
	{
		public string user_nickname;
		public long sendTime=0;
		public string message;
	};
	/// <summary>
	/// One received alliance message. message_codeshare picks the button layout and actions. The
	/// reply has no server or in-app fields for these rows, so those keep their default of 0.
	/// </summary>
	public class rcv_alliance_unit
	{
		public int message_id=0;
		public int user_in_app_num=0;
		public int user_server=0;
		public int user_ch=0;
		public string user_nickname;
		public string from_companyname;
		public string from_userid;
		public long receive_time=0;
		public int from_company_logo_idx=0;
		public int from_alliance_id=0;
		public int message_codeshare=0;
		public int from_route_idx=0;
		public string message;
	};

	/// <summary>
	/// One sent alliance message as stored in the local file.
	/// </summary>
	public class snd_alliance_unit
	{
		public string user_nickname;
		public long sendTime=0;
		public string message;
	};
}
